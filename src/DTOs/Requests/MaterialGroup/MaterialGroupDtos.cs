/*
 * Declares material-group request and response types that carry no members.
 */
namespace SyreRel.Api.DTOs.Requests.MaterialGroup;

public class AddMaterialGroupDto;

public class EditMaterialGroupDto;

public class GetMaterialGroupResponse;
