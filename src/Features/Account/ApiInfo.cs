/*
 * Holds the tag label and base route prefix for Account endpoints.
 */
using SyreRel.API.Features.Report;

namespace SyreRel.API.Features.Account;

public static class ApiInfo
{
    public const string Tag = "Account";
    public const string Prefix = "/api/account";
}
