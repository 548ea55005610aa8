using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities;

/// <summary>
/// حساب تفصیلی (person, bank and the like); CustomId is its number within the app.
/// </summary>
public class AccountingObject : BaseAppEntity
{
    public int? CustomId { get; set; }
    [MaxLength(200)]
    public string Name { get; set; } = string.Empty;
    public int DocumentId { get; set; }
    public int? AccountingPersonId { get; set; }
    public int? BankId { get; set; }

    public AccountingPerson? AccountingPerson { get; set; }
    public Bank? Bank { get; set; }
    public List<AccountingObjectSubsidiaryAccount> SubsidiaryAccounts { get; set; } = [];
    public List<AccountTransaction> Transactions { get; set; } = [];
}
