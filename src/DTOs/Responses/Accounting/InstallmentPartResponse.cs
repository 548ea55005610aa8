/*
 * Response shape for one scheduled installment part.
 */
namespace SyreRel.API.DTOs.Responses.Accounting;

public class InstallmentPartResponse
{
    public int Id { get; set; }

    public int InstallmentId { get; set; }

    public DateTime DueDate { get; set; }

    public long Amount { get; set; }

    public DateTime? PaidDate { get; set; }

    /// <summary>
    /// True only while unpaid and past due by local clock; a paid part is never overdue.
    /// </summary>
    public bool IsOverdue => !PaidDate.HasValue && DateTime.Now > DueDate;

    public bool IsPaid => PaidDate.HasValue;
}
