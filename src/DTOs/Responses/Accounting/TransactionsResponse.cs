using SyreRel.API.Common;
using SyreRel.API.Extensions;

namespace SyreRel.API.DTOs.Responses.Accounting;

/// <summary>
/// One line of a document with the titles of its accounts.
/// </summary>
public class TransactionsResponse
{
    public int Id { get; set; }
    public int SubsidiaryAccountId { get; set; }
    public string? SubsidiaryAccountTitle { get; set; }
    public int? AccountingObjectId { get; set; }
    public string? AccountingObjectName { get; set; }
    public long Amount { get; set; }
    public string Description { get; set; } = string.Empty;
    public AccountTransactionType TransactionType { get; set; }
    public string TransactionTypeName => TransactionType.GetDisplayName();
}
