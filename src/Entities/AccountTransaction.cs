using SyreRel.API.Common;
using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities;

/// <summary>
/// One debit or credit line of a document; CustomId copies the accounting object's number.
/// </summary>
public class AccountTransaction : BaseEntity
{
    public int AccountDocumentId { get; set; }
    public int SubsidiaryAccountId { get; set; }
    public int? AccountingObjectId { get; set; }
    public int? CustomId { get; set; }
    public long Amount { get; set; }
    [MaxLength(1000)]
    public string Description { get; set; } = string.Empty;
    public AccountTransactionType TransactionType { get; set; }

    public AccountDocument AccountDocument { get; set; } = null!;
    public SubsidiaryAccount SubsidiaryAccount { get; set; } = null!;
    public AccountingObject? AccountingObject { get; set; }
}
