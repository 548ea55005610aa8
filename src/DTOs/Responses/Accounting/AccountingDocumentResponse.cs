/*
 * Response shape for an accounting document, bundling its transactions, installment parts and
 * checks with readable type and status names.
 */
using SyreRel.API.Common;
using SyreRel.API.Extensions;

namespace SyreRel.API.DTOs.Responses.Accounting;

public class AccountingDocumentResponse
{
    public string Description { get; set; }
    /// <summary>
    /// Defaults to the server's local time at construction unless assigned.
    /// </summary>
    public DateTime RegisterDate { get; set; } = DateTime.Now;
    public DocumentType Type { get; set; }
    public AccountDocumentStatus Status { get; set; }
    public int? FollowingDocumentId { get; set; }
    public List<TransactionsResponse> Transactions { get; set; } = new();
    public List<InstallmentPartResponse> InstallmentsParts { get; set; } = new();
    public List<ChecksResponse> Checks { get; set; } = new();
    public string? CreatorId { get; set; }

    public int CustomId { get; set; }
    public int? CustomType { get; set; }

    /// <summary>
    /// Recomputed on each read via GetDisplayName, so it follows Type.
    /// </summary>
    public string TypeName => Type.GetDisplayName();
    public string StatusName => Status.GetDisplayName();
}
