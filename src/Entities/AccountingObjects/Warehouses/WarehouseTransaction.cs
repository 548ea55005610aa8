using SyreRel.API.Common;
using SyreRel.API.Entities.AccountingObjects.Materials;
using SyreRel.API.Entities.Common;

namespace SyreRel.API.Entities.AccountingObjects.Warehouses;

/// <summary>
/// تراکنش انبار
/// </summary>
public class WarehouseTransaction : BaseEntity
{
    /// <summary>
    /// نوع تراکنش
    /// </summary>
    public WareHouseTransactionType TransactionType { set; get; }

    /// <summary>
    /// تعداد
    /// </summary>
    public decimal Count { set; get; }

    /// <summary>
    /// موجودی کنونی
    /// </summary>
    public decimal CurrentInventory { get; set; }

    /// <summary>
    /// آیدی انبار
    /// </summary>
    public int WareHouseId { set; get; }

    /// <summary>
    /// آیدی ماده
    /// </summary>
    public int MaterialId { set; get; }
    #region Sources

    /// <summary>
    /// پذیرش
    /// </summary>
    public int? ReceptionId { get; set; }

    /// <summary>
    /// فاکتور فروش
    /// </summary>
    public int? SaleFactorId { set; get; }

    /// <summary>
    /// فاکتور خرید
    /// </summary>
    public int? PurchaseFactorId { set; get; }

    /// <summary>
    /// انتقالات انبار
    /// </summary>
    public int? WareHouseTransferId { set; get; }

    /// <summary>
    /// قطععی های انبار
    /// </summary>
    public int? WareHouseReleaseId { set; get; }

    #endregion

    /// <summary>
    /// Both prices are nullable; null means no price was recorded for this movement.
    /// </summary>
    public long? UnitPrice { set; get; }

    /// <summary>
    /// قیمت کل
    /// </summary>
    public long? TotalPrice { set; get; }


    /// <summary>
    /// Required: every transaction belongs to exactly one warehouse and one material.
    /// </summary>
    public Warehouse Warehouse { set; get; } = null!;
    public Material Material { set; get; } = null!;

    /// <summary>
    /// Each source navigation is null whenever its matching source id is null; several source ids
    /// exist side by side, one per kind of originating document.
    /// </summary>
    public SaleFactor? SaleFactor { set; get; }
    public PurchaseFactor? PurchaseFactor { set; get; }
    public WarehouseTransfer? WarehouseTransfer { set; get; }
    public WareHouseRelease? WareHouseRelease { set; get; }
}
