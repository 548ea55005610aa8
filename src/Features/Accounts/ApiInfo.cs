/*
 * Holds the tag label and base route prefix for Accounts endpoints.
 */
using SyreRel.API.Features.Report;

namespace SyreRel.API.Features.Accounts;

public static class ApiInfo
{
    public const string Tag = "Accounts";
    public const string Prefix = "/api/Accounts";
}
