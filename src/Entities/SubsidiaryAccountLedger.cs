/*
 * Links a subsidiary account to a general account, with both navigations required.
 */
using SyreRel.API.Entities.Common;

namespace SyreRel.API.Entities;
public class SubsidiaryAccountLedger : BaseAppEntity
{
    public int SubsidiaryAccountId { get; set; }
    public int GeneralAccountId { get; set; }

    public SubsidiaryAccount SubsidiaryAccount { get; set; } = null!;
    public GeneralAccount GeneralAccount { get; set; } = null!;
}
