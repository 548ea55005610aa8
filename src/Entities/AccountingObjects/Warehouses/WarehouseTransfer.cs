/*
 * Records moving a quantity between two warehouses, with the users on each side and an optional
 * accounting document.
 */
using SyreRel.API.Entities.Common;

namespace SyreRel.API.Entities.AccountingObjects.Warehouses;

/// <summary>
/// انتقال بین انبار ها
/// </summary>
public class WarehouseTransfer : BaseEntity
{
    /// <summary>
    /// Both ends point at Warehouse, which is why Warehouse keeps separate source and destination
    /// collections.
    /// </summary>
    public int SourceWareHouseId { set; get; }
    public int DestinationWareHouseId { set; get; }
    public int TransfereeUserId { set; get; }
    public int DeliveryUserId { set; get; }
    /// <summary>
    /// Decimal, so fractional quantities can be moved.
    /// </summary>
    public decimal Count { set; get; }
    public int? AccountDocumentId { set; get; }
    public DateTime TransferDate { set; get; }




    public Warehouse SourceWarehouse { set; get; } = null!;
    public Warehouse DestinationWareHouse { set; get; } = null!;
    public ICollection<WarehouseTransaction> WareHouseTransactions { set; get; } = null!;
}
