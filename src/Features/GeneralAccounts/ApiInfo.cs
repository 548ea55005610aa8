/*
 * Holds the tag label and base route prefix for general account endpoints.
 */
using SyreRel.API.Features.Report;

namespace SyreRel.API.Features.GeneralAccounts;

public static class ApiInfo
{
    public const string Tag = "General Accounts";
    public const string Prefix = "/api/generalAccount";
}
