using SyreRel.API.Entities.Common;

namespace SyreRel.API.Entities.AccountingObjects.Warehouses;

/// <summary>
/// قطعی حواله انبار
/// </summary>
public class WareHouseRelease : BaseCenterEntity
{
    /// <summary>
    /// آیدی کاربر قطع کننده حواله
    /// </summary>
    public int ReleaserId { set; get; }

    /// <summary>
    /// آیدی کاربر دریافت کننده حواله
    /// </summary>
    public int? ReceiverId { set; get; }

    /// <summary>
    /// Every release belongs to one warehouse through this id.
    /// </summary>
    public int WareHouseId { set; get; }
    public Warehouse Warehouse { set; get; } = null!;

    /// <summary>
    /// اقلام حواله
    /// </summary>
    public List<WarehouseTransaction> Items { get; set; }

    #region Links
    /// <summary>
    /// Null when no accounting document is linked.
    /// </summary>
    public int? AccountDocumentId { get; set; }

    /// <summary>
    /// Optional; when null, the WarehouseRotation navigation is also null.
    /// </summary>
    public int? WarehouseRotationId { get; set; }//reference to warehouse rotation
    public WarehouseRotation WarehouseRotation { get; set; }
    public long? TotalAmount { get; set; }



    #endregion
}
