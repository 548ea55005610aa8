/*
 * Manages material unit types: create returns the entity, reads return response DTOs in full or in
 * select-list form, and ToggleAsync and DeleteAsync each act on one unit type by id.
 */
using SyreRel.Api.DTOs.Requests.MaterialUnitType;
using SyreRel.API.Entities.AccountingObjects.Materials;

namespace SyreRel.API.Interfaces;

public interface IMaterialUnitService
{
    Task<MaterialUnitType> CreateAsync(CreateMaterialUnitTypeRequest request);
    Task UpdateAsync(UpdateMaterialUnitTypeRequest request);
    Task<IEnumerable<GetMaterialUnitTypeResponse>> GetAsync();
    Task<GetMaterialUnitTypeResponse> GetByIdAsync(int id);
    Task<IEnumerable<GetMaterialUnitTypeSelectListResponse>> GetSelectListAsync();
    Task ToggleAsync(int id);
    Task DeleteAsync(int id);
}
