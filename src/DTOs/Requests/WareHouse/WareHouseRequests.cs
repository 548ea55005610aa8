/*
 * Defines the warehouse request types: create and edit bodies scoped to a centre through
 * BaseCenterDto, a name filter, and the body of one logged stock movement.
 */
using SyreRel.API.Common;
using SyreRel.API.Entities.Common;

namespace SyreRel.API.DTOs.Requests.WareHouse;

public class CreateWareHouseDto : BaseCenterDto
{
    public string Title { get; set; } = string.Empty;
    public string Comment { get; set; } = string.Empty;
}

public class EditWareHouseDto : CreateWareHouseDto
{
    public int Id { get; set; }
}

public class GetWareHouseParams : BaseCenterDto
{
    public string? Name { get; set; }
}

/// <summary>
/// One logged warehouse movement (see WarehouseTransaction).
/// </summary>
public class AddWareHouseTransactionDto
{
    public WareHouseTransactionType TransactionType { get; set; }
    /// <summary>
    /// Count is the moved amount, and CurrentInventory is the stock figure recorded with it.
    /// </summary>
    public decimal Count { get; set; }
    public decimal CurrentInventory { get; set; }
    public int WareHouseId { get; set; }
    public int MaterialId { get; set; }
    /// <summary>
    /// Of these five nullable ids, the set ones name the document behind the movement, with the
    /// same fields as UpdateMaterialInventoryCountDto.
    /// </summary>
    public int? ReceptionId { get; set; }
    public int? SaleFactorId { get; set; }
    public int? PurchaseFactorId { get; set; }
    public int? WareHouseTransferId { get; set; }
    public int? WareHouseReleaseId { get; set; }
    public long? UnitPrice { get; set; }
    /// <summary>
    /// When the request omits CreateDate, it defaults to the server's local time at binding.
    /// </summary>
    public DateTime CreateDate { get; set; } = DateTime.Now;
}
