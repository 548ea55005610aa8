using SyreRel.API.Entities.Common;

namespace SyreRel.Api.DTOs.Requests.WareHouseRelease;

/// <summary>
/// حواله خروج از انبار
/// </summary>
public class AddWareHouseReleaseDto : BaseCenterDto
{
    public int ReleaserId { get; set; }
    public int? ReceiverId { get; set; }
    public int WareHouseId { get; set; }
    public string? CreatorId { get; set; }
    public List<WareHouseReleaseItemDto> Materials { get; set; } = [];
}

/// <summary>
/// A released material; a null UnitPrice is filled from the average purchase price.
/// </summary>
public class WareHouseReleaseItemDto
{
    public int MaterialId { get; set; }
    public decimal Count { get; set; }
    public long? UnitPrice { get; set; }
}
