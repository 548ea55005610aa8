/*
 * Maps an authorized GET endpoint that lists each GeneralAccountGroupType value as a pair of its
 * number and its display name.
 */
namespace SyreRel.API.Features.GeneralAccountGroups;

public static class GetGeneralAccountGroupTypes
{
    
    public class EndPoint : BaseEndpoint, IEndpoint
    {

        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            app.MapGet("/api/generalAccountGroup/Type", () =>
            {
                // Cast<int> turns each boxed enum value into its number, and that number is cast
                // back to the enum to read its display name.
                var enums = Enum.GetValues(typeof(GeneralAccountGroupType)).Cast<int>().Select(p => new SelectListItemModel
                {
                    Id = (int)p,
                    Title = ((GeneralAccountGroupType)p).GetDisplayName()
                }).ToList();
                return Ok(enums);
            })
            .RequireAuthorization()
            .WithTags("General Accounts Groups");
        }
    }
}
