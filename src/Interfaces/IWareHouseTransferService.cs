/*
 * Declares warehouse transfer operations: add, update, delete, lookup by id, listing either as a
 * PagedList or as a plain List from the same GetWareHouseTransferParams, and account document
 * creation for one transfer by id. GetTransferTypes is the only synchronous member and returns
 * select-list entries.
 */
using SyreRel.API.DTOs.Requests.Accounting;
using SyreRel.API.DTOs.Requests.WareHouseTransfer;
using SyreRel.API.DTOs.Responses;
using SyreRel.API.DTOs.Responses.Accounting;
using SyreRel.API.DTOs.Responses.WareHouseTransfer;
using SyreRel.API.Entities.AccountingObjects.Warehouses;
using SyreRel.API.Helpers.PagedList;
using SyreRel.Api.DTOs.Requests.WareHouseTransfer;

namespace SyreRel.API.Interfaces;

public interface IWareHouseTransferService
{
    public Task<WarehouseTransfer> AddAsync(AddWarehouseTransferDto request);
    public Task UpdateAsync(UpdateWarehouseTransferDto request);
    public Task<PagedList<GetWarehouseTransferResponse>> GetAsync(GetWareHouseTransferParams request);

    public Task<List<GetWarehouseTransferResponse>> GetNotPagedAsync(GetWareHouseTransferParams request);
    public Task<GetWarehouseTransferByIdResponse> GetByIdAsync(int id);

    public Task DeleteAsync(int id);

    public IEnumerable<SelectListResponseDto> GetTransferTypes();
    
    Task CreateAccountDocumentAsync(int wareHouseTransferId);
}
