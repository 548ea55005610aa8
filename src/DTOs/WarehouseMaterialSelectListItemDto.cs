/*
 * Defines a select-list item for a warehouse material, giving its id, title and current stock
 * count.
 */
namespace SyreRel.Api.DTOs;

public class WarehouseMaterialSelectListItemDto
{
    public int Id { get; set; }
    public string Title { get; set; } = string.Empty;
    public decimal InventoryCount { get; set; }
}
