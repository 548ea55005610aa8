namespace SyreRel.API.Abstractions;

/// <summary>
/// One feature route; the start creates every implementation in the assembly and maps it.
/// </summary>
public interface IEndpoint
{
    void MapEndpoint(IEndpointRouteBuilder app);
}
