/*
 * Declares warehouse release operations: create, update, delete, paged listing and item details,
 * plus creating or deleting a release's account document by release id. CreateAsync and
 * DeleteAsync take useTransaction, defaulting to true, and CreateAsync also takes
 * skipAccountDocument, defaulting to false. Two account document creation methods exist, each
 * taking a release id and returning an int.
 */
using SyreRel.API.DTOs.Requests.WareHouseRelease;
using SyreRel.API.DTOs.Responses.WareHouseRelese;
using SyreRel.API.Entities.AccountingObjects.Warehouses;
using SyreRel.API.Helpers.PagedList;
using SyreRel.Api.DTOs.Requests.WareHouseRelease;

namespace SyreRel.API.Interfaces;

public interface IWareHouseReleaseService
{
    public Task<WareHouseRelease> CreateAsync(AddWareHouseReleaseDto request, bool useTransaction = true,
        bool skipAccountDocument = false);

    public Task UpdateAsync(UpdateWareHouseReleaseDto request);

    public Task DeleteAsync(int id, bool useTransaction = true);

    public Task<PagedList<GetWareHouseReleaseResponse>> GetAsync(GetWareHouseReleaseParams request);

    public Task<IEnumerable<GetWareHouseReleaseItemResponse>> GetReleaseDetailsAsync(int wareHouseReleaseId);

    public Task<int> CreateAccountDocumentAsync(int wareHouseReleaseId);

    public Task DeleteAccountDocumentAsync(int wareHouseReleaseId);

    public Task<int> CreateAccountDocumentForWarehouseReleaseAsync(int wareHouseReleaseId);
}
