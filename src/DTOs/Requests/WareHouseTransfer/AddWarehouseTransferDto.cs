/*
 * Defines the request to move listed materials between warehouses, naming the receiving user and
 * giving a count per material.
 */
using SyreRel.API.Entities.Common;

namespace SyreRel.Api.DTOs.Requests.WareHouseTransfer;

/// <summary>
/// انتقال بین انبار ها
/// </summary>
public class AddWarehouseTransferDto : BaseCenterDto
{
    public int TransfereeUserId { get; set; }
    public List<WarehouseTransferMaterialDto> Materials { get; set; } = [];
}

public class WarehouseTransferMaterialDto
{
    public int MaterialId { get; set; }
    public decimal Count { get; set; }
}
