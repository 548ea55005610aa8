// ReSharper disable once CheckNamespace
namespace SyreRel.API.Helpers.PagedList;

/// <summary>
/// Page number and size of a list request; page 1 of 50 rows unless given.
/// </summary>
public record PagedListParams
{
    public int? PageNumber { get; set; } = 1;
    public int? PageSize { get; set; } = 50;
}
