/*
 * Defines the entity for an accounting document owned by one app and tied to a financial year. It
 * holds the document's debit and credit lines, the checks it uses through link rows, and its
 * installment parts.
 */
using SyreRel.API.Common;
using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities;

/// <summary>
/// سند حسابداری؛ CustomId is its number within the app and financial year.
/// </summary>
public class AccountDocument : BaseAppEntity
{
    public int FinancialYearId { get; set; }
    public int? CustomId { get; set; }
    public DateTime RegisterDate { get; set; } = DateTime.Now;
    /// <summary>
    /// This is nullable and limited to 1000 characters, while the create DTO sends an empty string
    /// by default.
    /// </summary>
    [MaxLength(1000)]
    public string? Description { get; set; }
    public DocumentType Type { get; set; }
    /// <summary>
    /// The status is Temporary or Permanent, and Type is Manual or Automatic.
    /// </summary>
    public AccountDocumentStatus Status { get; set; }
    public string? CreatorId { get; set; }
    public int? CustomType { get; set; }
    /// <summary>
    /// FollowingDocumentId is a nullable id stored next to the document.
    /// </summary>
    public int? FollowingDocumentId { get; set; }

    public List<AccountTransaction> Transactions { get; set; } = [];
    public List<AccountDocumentCheck> Checks { get; set; } = [];
    public List<InstallmentPart> InstallmentsParts { get; set; } = [];
}
