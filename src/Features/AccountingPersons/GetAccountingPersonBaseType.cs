/*
 * Serves every AccountingPersonBaseType value as an id/title pair for selection lists through an
 * authorized GET route, without reading any stored data.
 */
using SyreRel.API.Abstractions;
using SyreRel.API.Common;
using SyreRel.API.Extensions;
using SyreRel.API.Models;

namespace SyreRel.API.Features.AccountingPersons;
public static class GetAccountingPersonBaseType
{
    public class EndPoint : BaseEndpoint, IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            app.MapGet("/api/AccountingPerson/BaseType",
                    () =>
                    {
                        // Each value's Id is its integer value and its Title comes from
                        // GetDisplayName; items keep the order Enum.GetValues returns, ascending
                        // by underlying value.
                        var list = Enum.GetValues(typeof(AccountingPersonBaseType)).Cast<int>().Select(p => new SelectListItemModel
                            {
                                Id = p, Title = ((AccountingPersonBaseType)p).GetDisplayName()
                            })
                            .ToList();
                        return Ok(list);
                    })
                .WithTags("Accounting Persons")
                .RequireAuthorization();
        }
    }
}
