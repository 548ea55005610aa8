/*
 * Holds the tag label and base route prefix for tax endpoints.
 */
using SyreRel.API.Features.Report;

namespace SyreRel.API.Features.Tax;

public static class ApiInfo
{
    public const string Tag = "Tax";
    public const string Prefix = "/api/tax";
}
