/*
 * Records one purchase invoice against a single warehouse: date, total, discount, type and
 * account-document link. Its line items, stock transactions and payments all point back to it.
 * Amounts are whole long values.
 */
using SyreRel.API.Common;
using SyreRel.API.Entities.AccountingObjects.Warehouses;
using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities.AccountingObjects.Materials;

public class PurchaseFactor : BaseCenterEntity
{
    public DateTime PurchaseDate { get; set; }
    [MaxLength(200)]
    public string? Description { get; set; }
    public int? AccountingPersonId { get; set; }
    public long FactorSum { get; set; }
    /// <summary>
    /// Kept as a separate flag beside the nullable AccountDocumentId.
    /// </summary>
    public bool AccountDocumentAdded { get; set; }
    public int CustomId { get; set; }
    public long Discount { get; set; }
    public PurchaseFactorType FactorType { get; set; }
    public int WareHouseId { get; set; }
    public int? AccountDocumentId { get; set; }


    #region CalculatedUnitCost??
    /// <summary>
    /// Nullable, so a purchase factor need not be linked to any warehouse rotation.
    /// </summary>
    public int? WarehouseRotationId { get; set; }//reference to warehouse rotation
    public WarehouseRotation WarehouseRotation { get; set; }
    public long CalculatedUnitCost { get; set; }
    #endregion


    /// <summary>
    /// Required navigation matching the non-nullable WareHouseId, so each factor belongs to exactly
    /// one warehouse.
    /// </summary>
    public Warehouse Warehouse { get; set; } = null!;

    public virtual ICollection<PurchaseFactorDetail> PurchaseFactorDetails { get; set; }
    public ICollection<WarehouseTransaction> WareHouseTransactions { set; get; } = null!;
    /// <summary>
    /// A factor can be settled by several bank payments, each pointing back through
    /// PurchaseFactorId.
    /// </summary>
    public ICollection<PurchaseFactorPayment> Payments { get; set; }
}
