/*
 * Holds the tag label and base route prefix for transaction endpoints.
 */
using SyreRel.API.Features.Report;

namespace SyreRel.API.Features.Transactions;

public static class ApiInfo
{
    public const string Tag = "Accounting Transactions";
    public const string Prefix = "/api/transaction";
}
