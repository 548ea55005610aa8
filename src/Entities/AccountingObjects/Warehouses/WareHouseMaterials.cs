/*
 * Holds the stock of one material in one warehouse, counted both in main units and in sub-units.
 */
using SyreRel.API.Entities.AccountingObjects.Materials;
using SyreRel.API.Entities.Common;

namespace SyreRel.API.Entities.AccountingObjects.Warehouses
{
    /// <summary>
    /// مواد داخل انبار
    /// </summary>
    public class WareHouseMaterials : BaseEntity
    {
        public int MaterialId { set; get; }
        public int WarehouseId { set; get; }
        /// <summary>
        /// Nullable, so a material can sit in a warehouse with no order limit set.
        /// </summary>
        public int? OrderLimit { set; get; }
        public decimal InventoryCount { get; set; }
        public decimal InventoryInCountBySubUnit { get; set; }

        public Warehouse Warehouse { set; get; } = null!;
        public Material Material { set; get; } = null!;
    }
}
