/*
 * Maps an authorized GET route listing every AccountingPersonSubType value as an id/title pair for
 * selection lists.
 */
using SyreRel.API.Abstractions;
using SyreRel.API.Common;
using SyreRel.API.Extensions;
using SyreRel.API.Models;

namespace SyreRel.API.Features.AccountingPersons;

public static class GetAccountingPersonSubType
{
    public class EndPoint : BaseEndpoint, IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            app.MapGet("/api/AccountingPerson/SubType", () =>
            {
                // Enum.GetValues returns members sorted by underlying value, so the list follows
                // that order; unboxing through Cast<int> requires the enum's underlying type to be
                // int.
                var subTypes = Enum.GetValues(typeof(AccountingPersonSubType)).Cast<int>()
                    .Select(p => new SelectListItemModel
                    {
                        Id = p,
                        Title = ((AccountingPersonSubType)p).GetDisplayName()
                    }).ToList();

                return Ok(subTypes);
            }).WithTags("Accounting Persons").RequireAuthorization();
        }
    }
}
