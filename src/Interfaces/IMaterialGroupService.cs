/*
 * Manages material groups: add and update take request DTOs and return the entity, reads return
 * response DTOs filtered by name or by id, and delete works by id.
 */
using SyreRel.API.Entities.AccountingObjects.Materials;
using SyreRel.Api.DTOs.Requests.MaterialGroup;

namespace SyreRel.API.Interfaces;

public interface IMaterialGroupService
{
    Task<MaterialGroup> AddAsync(AddMaterialGroupDto materialGroupDto);
    Task<MaterialGroup> UpdateAsync(EditMaterialGroupDto materialGroupDto);
    Task<IEnumerable<GetMaterialGroupResponse>> GetAsync(string name);

    Task<GetMaterialGroupResponse> GetByIdAsync(int id);
    
    Task DeleteAsync(int id);

}
