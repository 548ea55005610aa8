/*
 * Holds the tag label and base route prefix for general account group endpoints.
 */
using SyreRel.API.Features.Report;

namespace SyreRel.API.Features.GeneralAccountGroups;

public static class ApiInfo
{
    public const string Tag = "General Accounts Groups";
    public const string Prefix = "/api/generalAccountGroup";
}
