using SyreRel.API.Entities.AccountingObjects.Materials;
using SyreRel.API.Entities.Common;

namespace SyreRel.API.Entities.AccountingObjects.Warehouses;

public class WarehouseRotationMaterial: BaseEntity
{
    /// <summary>
    /// With CountInApp 10, a CountedNumber of 7 gives DeductionCount 3, and 12 gives AdditionCount
    /// 2. At most one of them is nonzero. CountedNumber is whole, so a fractional CountInApp such
    /// as 2.5 never counts as correct.
    /// </summary>
    public int MaterialId { get; set; }


    /// <summary>
    /// موجودی کالا در نرم افزار
    /// </summary>
    public decimal CountInApp { get; set; }

    /// <summary>
    /// تعداد وارد شده در انبار
    /// </summary>
    public int CountedNumber { get; set; }

    /// <summary>
    /// وجو کسری
    /// </summary>
    public bool HasDeductions => CountedNumber < CountInApp;

    /// <summary>
    ///وجود اضافی
    /// </summary>
    public bool HasAdditions => CountedNumber > CountInApp;

    /// <summary>
    /// تایید تعداد
    /// </summary>
    public bool CountIsCorrect => CountInApp == CountedNumber;

    /// <summary>
    /// تعداد کسری موجودی
    /// </summary>
    public decimal DeductionCount => HasDeductions ? CountInApp - CountedNumber : decimal.Zero;

    /// <summary>
    /// تعداد اضافی موجودی
    /// </summary>
    public decimal AdditionCount => HasAdditions ? CountedNumber - CountInApp : decimal.Zero;

    public long? UnitPrice { get; set; }

    public Material Material { get; set; }
}
