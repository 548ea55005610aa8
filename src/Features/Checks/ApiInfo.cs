/*
 * Holds the tag label and base route prefix for check endpoints.
 */
using SyreRel.API.Features.Report;

namespace SyreRel.API.Features.Checks;

public static class ApiInfo
{
    public const string Tag = "Checks";
    public const string Prefix = "/api/Check";
}
