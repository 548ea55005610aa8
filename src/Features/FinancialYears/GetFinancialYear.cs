/*
 * Handles GET requests that list every financial year of the caller's app, mapped to Response
 * objects whose fields share the entity's property names.
 */
using Mapster;
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Abstractions;
using SyreRel.API.Data.Repository;
using SyreRel.API.Entities;
using SyreRel.API.Extensions;
using SyreRel.API.Interfaces;
using SyreRel.API.Services;

namespace SyreRel.API.Features.FinancialYears;

public static class GetFinancialYear
{
    public record Response
    {
        public int Id { get; set; }
        public string Title { get; set; } = string.Empty;
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool IsActive { get; set; }
        public bool IsClosed { get; set; }
    }

    public class EndPoint : BaseEndpoint, IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            app.MapGet("/api/FinancialYear", async (IRepository<AccountingFinancialYear> repo,
                IAppManager appManager) =>
                {
                    int appId = appManager.GetAppId();

                    // Uses QueryAsNoTracking because the rows are only read and mapped. An app
                    // with no years yields an empty list, which is still returned with Ok.
                    var data = await repo.QueryAsNoTracking
                        .Where(x => x.AppId == appId)
                        .ToListAsync();

                    // Mapster copies each entity's matching properties; AppId has no counterpart
                    // in Response, so it is not returned.
                    var response = data.Adapt<IEnumerable<Response>>();

                    return Ok(response);
                }).RequireAuthorization().WithTags("Accounting Financial Year");
        }
    }
}
