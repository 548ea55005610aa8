/*
 * Declares warehouse-transfer list and by-id response types that carry no members.
 */
namespace SyreRel.API.DTOs.Responses.WareHouseTransfer;

public class GetWarehouseTransferResponse;

public class GetWarehouseTransferByIdResponse;
