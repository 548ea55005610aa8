/*
 * Declares warehouse-transfer update and list-filter types that carry no members.
 */
namespace SyreRel.API.DTOs.Requests.WareHouseTransfer;

public class UpdateWarehouseTransferDto;

public class GetWareHouseTransferParams;
