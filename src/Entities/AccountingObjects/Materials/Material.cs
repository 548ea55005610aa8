using SyreRel.API.Entities.AccountingObjects.Warehouses;
using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace SyreRel.API.Entities.AccountingObjects.Materials;

/// <summary>
/// A good or service. Per-warehouse stock lives in WareHouseMaterials and movements live in
/// WareHouseTransactions.
/// </summary>
public class Material : BaseCenterEntity // کالا و خدمات 
{
    /// <summary>
    /// نام ماده
    /// </summary>
    [MaxLength(100)]
    public string Name { get; set; }

    /// <summary>
    /// آیدی نوع واحد مورد استفاده
    /// </summary>
    [ForeignKey(nameof(MaterialUnitType))]
    public int MaterialUnitTypeId { get; set; }
    public virtual MaterialUnitType MaterialUnitType { get; set; }

    /// <summary>
    /// آیدی نوع زیر مجموعه واحد
    /// </summary>
    [ForeignKey(nameof(SubUnitType))]
    public int? SubUnitTypeId { get; set; }
    /// <summary>
    /// Two navigations point to MaterialUnitType. The main unit is required and the sub-unit is
    /// optional, and ForeignKey attributes tell EF which id backs each. A ConversionRate of 10
    /// means one main unit holds 10 sub-units.
    /// </summary>
    public virtual MaterialUnitType SubUnitType { get; set; }

    /// <summary>
    /// تصویر
    /// </summary>
    public byte[]? Picture { get; set; }

    /// <summary>
    /// آیدی گروه کالا
    /// </summary>
    public int? MaterialGroupId { get; set; }

    /// <summary>
    /// ضریب تبدیل واحد اصلی به زیر مجموعه
    /// </summary>
    public decimal? ConversionRate { get; set; }

    /// <summary>
    /// قیمت فروش
    /// </summary>
    public long? SalePrice { get; set; }

    /// <summary>
    /// مشخصات مالیاتی
    /// </summary>
    public TaxInfoModel? TaxInfo { get; set; }

    /// <summary>
    /// These collections are null unless loaded or assigned.
    /// </summary>
    public virtual ICollection<MaterialInsuranceAmount> MaterialInsuranceAmounts { get; set; }
    public virtual ICollection<PurchaseFactorDetail> PurchaseFactorDetails { get; set; }
    public MaterialGroup? MaterialGroup { get; set; }
    public virtual ICollection<WareHouseMaterials> WareHouseMaterials { get; set; }
    public ICollection<WarehouseTransaction> WareHouseTransactions { set; get; } = null!;
    public ICollection<MaterialCustomCode> MaterialCustomCodes { set; get; }
    public ICollection<MaterialCustomId> CustomIds { set; get; }
}
