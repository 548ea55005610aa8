/*
 * Holds the tag label and base route prefix for account document endpoints.
 */
using SyreRel.API.Features.Report;

namespace SyreRel.API.Features.AccountDocuments;

public static class ApiInfo
{
    public const string Tag = "Account Documents";
    public const string Prefix = "/api/AccountDocument";
}
