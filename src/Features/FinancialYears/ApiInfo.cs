/*
 * Holds the tag label and base route prefix for financial year endpoints.
 */
using SyreRel.API.Features.Report;

namespace SyreRel.API.Features.FinancialYears;

public static class ApiInfo
{
    public const string Tag = "Accounting Financial Year";
    public const string Prefix = "/api/FinancialYear";
}
