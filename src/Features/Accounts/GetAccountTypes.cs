/*
 * Serves GET /api/Accounts/Type to authenticated callers. It returns every AccountType member as a
 * SelectListItemModel, with the member's integer value as Id and its GetDisplayName text as Title,
 * for use as a pick list.
 */
using SyreRel.API.Common;
using SyreRel.API.Extensions;
using SyreRel.API.Models;

namespace SyreRel.API.Features.Accounts
{
    public static class GetAccountTypes
    {
        public class EndPoint : BaseEndpoint, Abstractions.IEndpoint
        {
            public void MapEndpoint(IEndpointRouteBuilder app)
            {
                app.MapGet("/api/Accounts/Type", () =>
                    {

                        // Enum.GetValues returns the members sorted by numeric value, so the list
                        // keeps that order; Cast<int> unboxes each member to its number.
                        var list = Enum.GetValues(typeof(AccountType)).Cast<int>().Select(p => new SelectListItemModel
                        {
                            Id = p,
                            Title = ((AccountType)p).GetDisplayName()
                        }).ToList();

                        return Ok(list);
                    })
                    .RequireAuthorization()
                    .WithTags("Accounts");
            }
        }
    }
}
