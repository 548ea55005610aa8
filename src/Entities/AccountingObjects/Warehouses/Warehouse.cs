/*
 * Describes a warehouse and gathers every record that references it: transfers, sale and purchase
 * factors, stock transactions and releases.
 */
using SyreRel.API.Entities.AccountingObjects.Materials;
using SyreRel.API.Entities.Common;

namespace SyreRel.API.Entities.AccountingObjects.Warehouses
{
    public class Warehouse : BaseCenterEntity
    {
        public string Title { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// Two collections over the same transfer type, split by whether this warehouse is the
        /// source or the destination of the transfer.
        /// </summary>
        public virtual ICollection<WarehouseTransfer> WarehouseTransferOfSource { get; set; }
        public virtual ICollection<WarehouseTransfer> WarehouseTransferOfDestination { get; set; }
        public virtual ICollection<SaleFactor> SaleFactors { get; set; }
        public virtual ICollection<PurchaseFactor> PurchaseFactors { get; set; }
        public ICollection<WarehouseTransaction> WareHouseTransactions { set; get; } = null!;
        public ICollection<WareHouseRelease> WareHouseReleases { set; get; } = null!;
    }
}
