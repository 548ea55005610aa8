/*
 * Declares material operations: create, update, delete and single lookups, plus warehouse and
 * department material listings, order-limit updates and sale price reads and writes.
 * GetMaterialsAsync hands back an IQueryable, so callers can compose further filtering, paging or
 * projection on it, while warehouse listings come back either as a PagedList or as a select list
 * built from the same GetWareHouseMaterialsParams. Prices are read as a long.
 */
using SyreRel.API.DTOs.Requests.Material;
using SyreRel.API.Entities.AccountingObjects.Materials;
using SyreRel.API.Helpers;
using SyreRel.API.Helpers.PagedList;
using SyreRel.Api.DTOs;
using SyreRel.Api.DTOs.Requests.Material;
using SyreRel.API.DTOs.Responses.Material;

namespace SyreRel.API.Interfaces;

public interface IMaterialService
{
    Task<Material> AddAsync(CreateMaterialDto request);
    Task UpdateAsync(UpdateMaterialDto request);
    Task<IQueryable<MaterialsResponse>> GetMaterialsAsync(GetMaterialsRequestDto model);
    Task<MaterialResponse> GetMaterialAsync(int id);
    Task DeleteAsync(int id);
    Task UpdateOrderLimitAsync(UpdateCenterOrderLimit updateCenterOrderLimit);
    Task<PagedList<GetWareHouseMaterialResponse>> GetWareHouseMaterials(GetWareHouseMaterialsParams request);
    Task<IEnumerable<GetDepartmentMaterialResponse>> GetDepartmentMaterials(GetDepartmentMaterialsParams model);


    Task<long> GetMaterialPriceAsync(GetMaterialPriceDto getMaterialPriceDto);
    Task UpdateMaterialSalePriceAsync(UpdateMaterialPriceDto updateMaterialPriceDto);
    Task<List<WarehouseMaterialSelectListItemDto>> GetWareHouseMaterialsSelectListAsync(
        GetWareHouseMaterialsParams model);
}
