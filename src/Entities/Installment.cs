using SyreRel.API.Entities.Common;

namespace SyreRel.API.Entities;

/// <summary>
/// اقساط؛ Payments are stored as JSON on the row (see ApplicationDbContext).
/// </summary>
public class Installment : BaseAppEntity
{
    public List<InstallmentPayment> Payments { get; set; } = [];
    public List<InstallmentPart> Parts { get; set; } = [];
}

public class InstallmentPayment
{
    public long Amount { get; set; }
    public List<InstallmentPaymentItem> Payments { get; set; } = [];
}

public class InstallmentPaymentItem
{
    public long Amount { get; set; }
}
