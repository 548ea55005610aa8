namespace SyreRel.API.DTOs.Requests;

/// <summary>
/// درخواست پایه
/// </summary>
public record BaseSyreRelRequest;
