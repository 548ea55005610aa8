/*
 * Holds the tag label and base route prefix for accounting object endpoints.
 */
using SyreRel.API.Features.Report;

namespace SyreRel.API.Features.AccountingObjects;

public static class ApiInfo
{
    public const string Tag = "Accounting Objects";
    public const string Prefix = "/api/AccountingObject";
}
