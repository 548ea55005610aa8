/*
 * Holds the tag label and base route prefix for subsidiary account endpoints.
 */
using SyreRel.API.Features.Report;

namespace SyreRel.API.Features.SubsidiaryAccounts;

public static class ApiInfo
{
    public const string Tag = "Subsidiary Accounts";
    public const string Prefix = "/api/subsidiaryAccount";
}
