/*
 * Defines the stock-taking types. The create body lists a counted number per material for one
 * warehouse, and the update body adds the row id. A paged filter selects stock-takings by date
 * range and warehouse with optional ordering. The responses pair each material's count held in the
 * app with the counted number, along with deduction and addition figures.
 */
using SyreRel.API.Common;
using SyreRel.API.Entities.Common;
using SyreRel.API.Helpers.PagedList;

namespace SyreRel.Api.DTOs.Requests.WareHouseRotation;

/// <summary>
/// انبارگردانی: the counted number of each material in one warehouse.
/// </summary>
public class CreateWareHouseRotationDto : BaseCenterDto
{
    public int WarehouseId { get; set; }
    public int UserId { get; set; }
    /// <summary>
    /// When the request omits Date, it defaults to the server's local time at binding. Date is kept
    /// apart from the CreateDate shown in the list response.
    /// </summary>
    public DateTime Date { get; set; } = DateTime.Now;
    public string? Description { get; set; }
    public List<CreateWareHouseRotationMaterialDto> Materials { get; set; } = [];
}

public class CreateWareHouseRotationMaterialDto
{
    public int MaterialId { get; set; }
    /// <summary>
    /// The counted number is decimal, so partial units can be entered.
    /// </summary>
    public decimal CountedNumber { get; set; }
    /// <summary>
    /// UnitPrice is nullable, so a counted material may be sent without a price.
    /// </summary>
    public long? UnitPrice { get; set; }
}

public class UpdateWareHouseRotationDto : CreateWareHouseRotationDto
{
    public int Id { get; set; }
}

public record GetWarehouseRotationParams : PagedListParams
{
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public int? WareHouseId { get; set; }
    public Order_By? OrderBy { get; set; }
    public Order_Type? OrderType { get; set; }
}

public class GetWarehouseRotationListResponse
{
    public int Id { get; set; }
    public int WarehouseId { get; set; }
    public string? WarehouseTitle { get; set; }
    public int UserId { get; set; }
    public DateTime Date { get; set; }
    public string? Description { get; set; }
    public DateTime CreateDate { get; set; }
}

/// <summary>
/// A stock-taking with its warehouse, materials and discrepancy counts.
/// </summary>
public class GetWarehouseRotationResponse : GetWarehouseRotationListResponse
{
    /// <summary>
    /// These are stock-taking-level totals, next to the per-material figures in Materials.
    /// </summary>
    public decimal DeductionCount { get; set; }
    public decimal AdditionCount { get; set; }
    public List<GetWarehouseRotationMaterialResponse> Materials { get; set; } = [];
}

public class GetWarehouseRotationMaterialResponse
{
    public int MaterialId { get; set; }
    public string? MaterialName { get; set; }
    /// <summary>
    /// CountInApp is the stock figure the app holds, reported next to the counted number and that
    /// material's deduction and addition figures.
    /// </summary>
    public decimal CountInApp { get; set; }
    public int CountedNumber { get; set; }
    public decimal DeductionCount { get; set; }
    public decimal AdditionCount { get; set; }
}
