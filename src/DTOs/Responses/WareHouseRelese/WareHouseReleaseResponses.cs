/*
 * Defines the response rows for warehouse releases. One is the header, with its warehouse title,
 * linked accounting document and total. The other is each logged movement, with its material,
 * direction, count, stock figure and unit price.
 */
using SyreRel.API.Common;

namespace SyreRel.API.DTOs.Responses.WareHouseRelese;

public class GetWareHouseReleaseResponse
{
    public int Id { get; set; }
    public int ReleaserId { get; set; }
    public int? ReceiverId { get; set; }
    public int WareHouseId { get; set; }
    public string? WarehouseTitle { get; set; }
    /// <summary>
    /// This is nullable, so a release may have no linked accounting document.
    /// </summary>
    public int? AccountDocumentId { get; set; }
    public long? TotalAmount { get; set; }
    public DateTime CreateDate { get; set; }
}

/// <summary>
/// One logged movement of a release.
/// </summary>
public class GetWareHouseReleaseItemResponse
{
    public int Id { get; set; }
    public int MaterialId { get; set; }
    public string? MaterialName { get; set; }
    /// <summary>
    /// The direction is Incoming or Outgoing, and CurrentInventory is the stock figure recorded
    /// with the movement.
    /// </summary>
    public WareHouseTransactionType TransactionType { get; set; }
    public decimal Count { get; set; }
    public decimal CurrentInventory { get; set; }
    public long? UnitPrice { get; set; }
    public DateTime CreateDate { get; set; }
}
