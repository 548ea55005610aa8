using SyreRel.API.Entities.Common;
using SyreRel.API.Helpers.PagedList;

namespace SyreRel.API.DTOs.Requests.Material;

public class CreateMaterialDto : BaseCenterDto
{
    public string Name { get; set; } = string.Empty;
    public int MaterialUnitTypeId { get; set; }
    public int? SubUnitTypeId { get; set; }
    /// <summary>
    /// The picture as base64 text.
    /// </summary>
    public string? Picture { get; set; }
    public int? MaterialGroupId { get; set; }
    public decimal? ConversionRate { get; set; }
    public long? SalePrice { get; set; }
    /// <summary>
    /// شناسه سامانه، stored for the request's clinic and office.
    /// </summary>
    public int? CustomId { get; set; }
}

public class UpdateMaterialDto : CreateMaterialDto
{
    public int Id { get; set; }
}

public class GetMaterialsRequestDto : BaseCenterDto
{
    public string? name { get; set; }
}

public class UpdateCenterOrderLimit
{
    public int WareHouseId { get; set; }
    public int MaterialId { get; set; }
    public int? OrderLimit { get; set; }
}

public class GetWareHouseMaterialsParams : PagedListCenterParams
{
    public int? WareHouseId { get; set; }
    public int? MaterialId { get; set; }
    public string? Name { get; set; }
    /// <summary>
    /// Bounds on the expiry dates listed for each material.
    /// </summary>
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
}

public class GetDepartmentMaterialsParams
{
    public int? DepartmentId { get; set; }
    public string? Name { get; set; }
}

public class UpdateMaterialPriceDto : BaseCenterDto
{
    public int MaterialId { get; set; }
    public long SalePrice { get; set; }
}

/// <summary>
/// A stock change of one material in one warehouse, with the document that caused it.
/// </summary>
public class UpdateMaterialInventoryCountDto
{
    public int MaterialId { get; set; }
    public int WareHouseId { get; set; }
    public decimal SubUnitCount { get; set; }
    public long? UnitPrice { get; set; }
    public DateTime CreateDate { get; set; } = DateTime.Now;
    public int? ReceptionId { get; set; }
    public int? SaleFactorId { get; set; }
    public int? PurchaseFactorId { get; set; }
    public int? WareHouseTransferId { get; set; }
    public int? WareHouseReleaseId { get; set; }
}

public class UpdateMaterialInventoryCountByDepartmentDto
{
    public int MaterialId { get; set; }
    public int DepartmentId { get; set; }
    public decimal Count { get; set; }
    public int? ReceptionId { get; set; }
}

/// <summary>
/// Names the logged movements to reverse: a material and the five source ids, null matching null.
/// </summary>
public class RollbackWarehouseOperationDto
{
    public int MaterialId { get; set; }
    public int? ReceptionId { get; set; }
    public int? SaleFactorId { get; set; }
    public int? PurchaseFactorId { get; set; }
    public int? WareHouseTransferId { get; set; }
    public int? WareHouseReleaseId { get; set; }
}
