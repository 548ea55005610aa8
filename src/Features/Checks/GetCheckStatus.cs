/*
 * Serves GET /api/Check/status to authenticated callers. It turns each CheckStatus member into a
 * SelectListItemModel: Id is the member's integer value and Title is its GetDisplayName text, so a
 * client can show the status choices by name and send back the number.
 */
using Microsoft.AspNetCore.Authentication.JwtBearer;
using SyreRel.API.Common;
using SyreRel.API.Extensions;
using SyreRel.API.Models;

namespace SyreRel.API.Features.Checks
{

    public static class GetCheckStatus
    {
        public class EndPoint : BaseEndpoint, Abstractions.IEndpoint
        {
            public void MapEndpoint(IEndpointRouteBuilder app)
            {
                app.MapGet("/api/Check/status", () =>
                    {

                        // The list comes out in ascending numeric order because that is how
                        // Enum.GetValues orders the members.
                        var list = Enum.GetValues(typeof(CheckStatus)).Cast<int>().Select(p => new SelectListItemModel
                        {
                            Id = p,
                            Title = ((CheckStatus)p).GetDisplayName()
                        }).ToList();

                        return Ok(list);
                    })
                    .RequireAuthorization()
                    .WithTags("Checks");
            }
        }
    }
}
