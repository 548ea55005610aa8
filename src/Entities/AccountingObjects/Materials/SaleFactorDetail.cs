using SyreRel.API.Entities.Common;

namespace SyreRel.API.Entities.AccountingObjects.Materials;

/// <summary>
/// One line of a sale factor, priced through a MaterialInsuranceAmount row rather than directly
/// through a material.
/// </summary>
public class SaleFactorDetail : BaseEntity
{
    /// <summary>
    /// آیدی مبالغ مواد بیمه ای
    /// </summary>
    public int MaterialInsuranceAmountId { set; get; }

    /// <summary>
    /// قیمت واحد
    /// </summary>
    public long UnitPrice { get; set; }

    /// <summary>
    /// تخفیف
    /// </summary>
    public long Discount { set; get; }

    /// <summary>
    /// تعداد
    /// </summary>
    public decimal Count { set; get; }

    /// <summary>
    /// سهم بیمه مکمل
    /// </summary>
    public long SupplementInsuranceShareAmount { set; get; }

    /// <summary>
    /// سهم بیمه
    /// </summary>
    public long InsuranceShareAmount { set; get; }

    /// <summary>
    /// سهم کاربر
    /// </summary>
    public long UserShareAmount { set; get; }

    /// <summary>
    /// Both navigations are required: each line belongs to one factor and one insurance price row.
    /// </summary>
    public int FactorId { set; get; }
    public SaleFactor Factor { set; get; } = null!;
    public MaterialInsuranceAmount MaterialInsuranceAmount { set; get; } = null!;
}
