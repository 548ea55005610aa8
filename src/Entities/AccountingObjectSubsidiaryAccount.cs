using SyreRel.API.Entities.Common;

namespace SyreRel.API.Entities;

/// <summary>
/// Links an accounting object to a subsidiary account.
/// </summary>
public class AccountingObjectSubsidiaryAccount : BaseEntity
{
    public int AccountingObjectId { get; set; }
    public int SubsidiaryAccountId { get; set; }

    public AccountingObject AccountingObject { get; set; } = null!;
    public SubsidiaryAccount SubsidiaryAccount { get; set; } = null!;
}
