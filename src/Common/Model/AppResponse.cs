namespace SyreRel.API.Common.Model;

/// <summary>
/// Carries the id of a new or edited row.
/// </summary>
public record AppResponse<T>(T Id);
