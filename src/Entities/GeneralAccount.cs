using SyreRel.API.Common;
using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities;

/// <summary>
/// حساب کل؛ a null AppId marks an account shared by every app.
/// </summary>
public class GeneralAccount : BaseEntity
{
    public int? AppId { get; set; }
    /// <summary>
    /// Nullable; DebtorCreditor lets an account take either side.
    /// </summary>
    public AccountType? AccountType { get; set; }
    public int GeneralNumber { get; set; }
    [MaxLength(100)]
    public string Title { get; set; } = string.Empty;
    /// <summary>
    /// These int fields hold raw numbers, not enum values.
    /// </summary>
    public int? GeneralType { get; set; }
    public int? AccountModality { get; set; }
    public int? AccountStatus { get; set; }
    public int? AccountCondition { get; set; }
    public int? GroupId { get; set; }
    public bool ShowInBalanceDetailsSheet { get; set; }
    public int? Order { get; set; }

    public GeneralAccountGroup? Group { get; set; }
    public List<SubsidiaryAccount> SubsidiaryAccounts { get; set; } = [];
}
