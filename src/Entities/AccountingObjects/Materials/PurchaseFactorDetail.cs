using SyreRel.API.Entities.Common;

namespace SyreRel.API.Entities.AccountingObjects.Materials;

public class PurchaseFactorDetail : BaseEntity
{
    /// <summary>
    /// One purchased material on a factor. Counts are decimal and prices are long.
    /// </summary>
    public int MaterialId { set; get; }
    /// <summary>
    /// جدید تعداد واحد اصلی
    /// </summary>
    public decimal MainUnitCount { set; get; }
    /// <summary>
    /// تعداد واحد فرعی
    /// </summary>
    public decimal SubUnitCount { set; get; }
    /// <summary>
    /// جدید قیمت فروش واحد اصلی
    /// </summary>
    public long MainUnitSalePrice { set; get; }
    /// <summary>
    /// جدید قیمت خرید واحد اصلی
    /// </summary>
    public long MainUnitPurchasePrice { set; get; }
    /// <summary>
    /// قیمت فروش واحد فرعی
    /// </summary>
    public long SubUnitSalePrice { set; get; }
    /// <summary>
    /// قیمت خرید واحد فرعی
    /// </summary>
    public long SubUnitPurchasePrice { set; get; }
    /// <summary>
    /// تعداد واحد اصلی پیش فاکتور
    /// </summary>
    public decimal SampleMainUnitCount { set; get; }
    /// <summary>
    /// تعداد واحد فرعی پیش فاکتور 
    /// </summary>
    public decimal SampleSubUnitCount { set; get; }
    /// <summary>
    /// تعداد کل واحد فرعی
    /// </summary>
    public decimal TotalSubUnitCount { set; get; }
    /// <summary>
    /// تعداد کل واحد اصلی
    /// </summary>
    public decimal TotalMainUnitCount { set; get; }
    /// <summary>
    /// هزینه کل تمام شده
    /// </summary>
    public long CalculatedUnitCost { get; set; }

    /// <summary>
    /// FactorId backs the Factor navigation. ExpirationDate is non-nullable, so every line carries
    /// a date.
    /// </summary>
    public int FactorId { set; get; }
    public DateTime ExpirationDate { set; get; }

    /// <summary>
    /// Stored on the line itself, apart from the nullable Material.ConversionRate. With a rate of
    /// 12, 2 main units equal 24 sub-units.
    /// </summary>
    public decimal ConversionRate { set; get; }

    public PurchaseFactor Factor { set; get; } = null!;
    public Material Material { set; get; } = null!;
    /// <summary>
    /// Per-line discount, separate from PurchaseFactor.Discount.
    /// </summary>
    public long Discount { get; set; }
}
