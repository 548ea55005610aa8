/*
 * Response shape for one check, with amount as a long and text fields defaulting to empty strings.
 */
namespace SyreRel.API.DTOs.Responses.Accounting;

public class ChecksResponse
{
    public int Id { get; set; }
    public DateTime IssueDate { get; set; }
    public DateTime DueDate { get; set; }
    public string Bank { get; set; } = string.Empty;
    public string CheckNumber { get; set; } = string.Empty;
    public string Comment { get; set; } = string.Empty;
    public long Amount { get; set; }
    /// <summary>
    /// Unlike the other text fields, this may be null.
    /// </summary>
    public string? AccountingObjectId { get; set; }
}
