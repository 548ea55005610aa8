/*
 * Declares warehouse rotation operations: create, update, delete, paged and single lookups, and a
 * material's current count in one warehouse, returned as a decimal. ProcessAdditionAsync and
 * ProcessDeductionAsync take both a rotation entity and its id. ValidateAsync checks a create
 * request and ValidateDeleteOrUpdateAsync checks a stored rotation by id; both return a bare Task,
 * so any failure can only surface through the task itself, such as an exception.
 */
using SyreRel.API.DTOs.Requests.WareHouse;
using SyreRel.API.Entities.AccountingObjects.Warehouses;
using SyreRel.API.Helpers.PagedList;
using SyreRel.Api.DTOs.Requests.WareHouseRotation;

namespace SyreRel.API.Interfaces;

public interface IWareHouseRotationService
{
    public Task<WarehouseRotation> CreateAsync(CreateWareHouseRotationDto request);

    public Task<PagedList<GetWarehouseRotationListResponse>> GetAsync(GetWarehouseRotationParams request);
    public Task<GetWarehouseRotationResponse> GetAsync(int id);

    public Task<WarehouseRotation> UpdateAsync(UpdateWareHouseRotationDto request);
    
    public Task DeleteAsync(int id);
    
    
    public Task<decimal> GetMaterialCurrentCountAsync(int wareHouseId, int materialId);
    
    public Task ProcessAdditionAsync(WarehouseRotation warehouseRotation, int wareHouseRotationId);

    public Task ProcessDeductionAsync(WarehouseRotation warehouseRotation, int wareHouseRotationId);
    public Task ValidateDeleteOrUpdateAsync(int warehouseRotationId);

    public Task ValidateAsync(CreateWareHouseRotationDto request);
}
