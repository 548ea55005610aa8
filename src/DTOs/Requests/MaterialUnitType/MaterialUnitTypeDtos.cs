using SyreRel.API.Entities.Common;

namespace SyreRel.Api.DTOs.Requests.MaterialUnitType;

public class CreateMaterialUnitTypeRequest : BaseCenterDto
{
    public string Title { get; set; } = string.Empty;
    public string? Comment { get; set; }
    /// <summary>
    /// The main unit when this is a sub-unit; null for a root.
    /// </summary>
    public int? ParentId { get; set; }
    public decimal? DefaultConversionRate { get; set; }
}

public class UpdateMaterialUnitTypeRequest : CreateMaterialUnitTypeRequest
{
    public int Id { get; set; }
}

/// <summary>
/// A unit type of the tree; roots carry their children in GetMaterialUnitTypeResponse.
/// </summary>
public class GetMaterialUnitTypeChildResponse
{
    public int Id { get; set; }
    public string Title { get; set; } = string.Empty;
    public string? Comment { get; set; }
    public int? ParentId { get; set; }
    public decimal? DefaultConversionRate { get; set; }
    public bool IsDelete { get; set; }
}

public class GetMaterialUnitTypeResponse : GetMaterialUnitTypeChildResponse
{
    public List<GetMaterialUnitTypeChildResponse> Children { get; set; } = [];
}

public class GetMaterialUnitTypeSelectListItem
{
    public int Id { get; set; }
    public string Title { get; set; } = string.Empty;
}

public class GetMaterialUnitTypeSelectListResponse : GetMaterialUnitTypeSelectListItem
{
    public List<GetMaterialUnitTypeSelectListItem> Children { get; set; } = [];
}
