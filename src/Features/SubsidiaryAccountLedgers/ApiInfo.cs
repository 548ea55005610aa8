/*
 * Holds the tag label and base route prefix for subsidiary account ledger endpoints.
 */
using SyreRel.API.Features.Report;

namespace SyreRel.API.Features.SubsidiaryAccountLedgers;

public static class ApiInfo
{
    public const string Tag = "SubsidiaryAccountLedgers";
    public const string Prefix = "/api/SubsidiaryAccountLedger";
}
