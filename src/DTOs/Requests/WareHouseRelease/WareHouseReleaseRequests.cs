/*
 * Defines the update body for a warehouse release, which adds the row id to the add body, and the
 * paged list filter by date range, warehouse, people and ordering.
 */
using SyreRel.API.Common;
using SyreRel.API.Helpers.PagedList;
using SyreRel.Api.DTOs.Requests.WareHouseRelease;

namespace SyreRel.API.DTOs.Requests.WareHouseRelease;

public class UpdateWareHouseReleaseDto : AddWareHouseReleaseDto
{
    public int Id { get; set; }
}

public record GetWareHouseReleaseParams : PagedListParams
{
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public int? WareHouseId { get; set; }
    public int? ReleaserId { get; set; }
    public int? ReceiverId { get; set; }
    public Order_By? OrderBy { get; set; }
    public Order_Type? OrderType { get; set; }
}
