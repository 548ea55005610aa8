/*
 * Defines the entity for a check owned by one app, either received or paid. It holds the check's
 * issue and due dates, bank details, amount, holder accounting object, status and parties, and
 * links to the documents that use it.
 */
using SyreRel.API.Common;
using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities;

/// <summary>
/// چک؛ the original and destination objects carry their numbers beside their ids.
/// </summary>
public class Check : BaseAppEntity
{
    public AccountingCheckType CheckType { get; set; }
    [MaxLength(100)]
    public string Title { get; set; } = string.Empty;
    public DateTime IssueDate { get; set; }
    public DateTime DueDate { get; set; }
    /// <summary>
    /// Bank is free text here and is not a reference to the Bank entity.
    /// </summary>
    public string? Bank { get; set; }
    public string? CheckNumber { get; set; }
    public long Amount { get; set; }
    public int AccountingObjectId { get; set; }
    public string? Comment { get; set; }
    /// <summary>
    /// The status is nullable, so a check may be Pending, Passed or not set.
    /// </summary>
    public CheckStatus? Status { get; set; }
    [MaxLength(100)] public string? Issuer { get; set; }
    [MaxLength(100)] public string? PatientName { get; set; }
    /// <summary>
    /// SayadCode is limited to 500 characters, while the bank branch fields are each limited to
    /// 100.
    /// </summary>
    [MaxLength(500)] public string? SayadCode { get; set; }
    [MaxLength(100)] public string? BankBranch { get; set; }
    [MaxLength(100)] public string? BankBranchCode { get; set; }
    [MaxLength(100)] public string? ReceiverName { get; set; }
    public bool HaveUnderwriting { get; set; }
    public bool HaveGuarantor { get; set; }
    /// <summary>
    /// Each object id is paired with a Custom field that copies that accounting object's number
    /// within the app.
    /// </summary>
    public int? OriginalObjectId { get; set; }
    public int? CustomOriginalObjectId { get; set; }
    public int? DestinatioObjectId { get; set; }
    public int? CustomDestinatioObjectId { get; set; }

    public List<AccountDocumentCheck> AccountDocumentChecks { get; set; } = [];
}
