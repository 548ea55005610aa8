/*
 * Defines the response shapes for materials. These are a single material with its unit, group,
 * price and centre ids, and a list item that adds total stock. There is also a warehouse-level row
 * with order limit, sale price and expiry dates, and a department-level stock row.
 */
namespace SyreRel.API.DTOs.Responses.Material;

public class MaterialResponse
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public int MaterialUnitTypeId { get; set; }
    public int? SubUnitTypeId { get; set; }
    public int? MaterialGroupId { get; set; }
    public string? MaterialGroupTitle { get; set; }
    public decimal? ConversionRate { get; set; }
    public long? SalePrice { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int? DepartmentId { get; set; }
}

/// <summary>
/// A material of the list with its stock over all warehouses.
/// </summary>
public class MaterialsResponse : MaterialResponse
{
    /// <summary>
    /// This is the stock summed over all warehouses, unlike the per-warehouse InventoryCount in
    /// GetWareHouseMaterialResponse.
    /// </summary>
    public decimal InventoryCount { get; set; }
}

public class GetWareHouseMaterialResponse
{
    public int Id { get; set; }
    public int MaterialId { get; set; }
    public string? MaterialName { get; set; }
    public int WarehouseId { get; set; }
    public string? WarehouseTitle { get; set; }
    public decimal InventoryCount { get; set; }
    /// <summary>
    /// This is nullable, matching the OrderLimit set through UpdateCenterOrderLimit.
    /// </summary>
    public int? OrderLimit { get; set; }
    /// <summary>
    /// This is a non-nullable long here, while MaterialResponse.SalePrice is nullable.
    /// </summary>
    public long SalePrice { get; set; }
    /// <summary>
    /// These are the expiry dates listed for the material, bounded by From and UpTo in
    /// GetWareHouseMaterialsParams.
    /// </summary>
    public List<DateTime> ExpireDates { get; set; } = [];
}

public class GetDepartmentMaterialResponse
{
    public int MaterialId { get; set; }
    public string? MaterialName { get; set; }
    public decimal InventoryCount { get; set; }
}
