/*
 * Handles POST requests that add a financial year for the caller's app. It checks that the end
 * date is not before the start date and that the period does not overlap any of the app's existing
 * years. If the new year is marked active, it clears the active flag on the app's other years. It
 * then maps the request onto a new entity and adds it.
 */
using Mapster;
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Abstractions;
using SyreRel.API.Common.Model;
using SyreRel.API.Data.Repository;
using SyreRel.API.Entities;
using SyreRel.API.Extensions;
using SyreRel.API.Interfaces;
using SyreRel.API.Services;

namespace SyreRel.API.Features.FinancialYears;

public static class CreateFinancialYear
{
    public record Request
    {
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
            app.MapPost("/api/FinancialYear", async (IRepository<AccountingFinancialYear> repo,
                IAppManager appManager,
                Request request) =>
                {
                    int appId = appManager.GetAppId();

                    if (request.EndDate < request.StartDate)
                    {
                        return BadRequest("تاریخ پایان نمی تواند. قبل از تاریخ شروع باشد");
                    }

                    // Two closed ranges overlap when each starts no later than the other ends.
                    // Because the ends are inclusive, an existing year ending on day 365 blocks a
                    // new one starting on day 365, but not one starting on day 366.
                    bool isExistSelectedFinancialYear = await repo.Query
                        .AnyAsync(x =>
                            x.AppId == appId &&
                            x.StartDate <= request.EndDate &&
                            request.StartDate <= x.EndDate);
                    if (isExistSelectedFinancialYear)
                    {
                        return BadRequest("بازه این دوره مالی با یکی از بازه های موجود در سیستم تداخل دارد");
                    }

                    if (request.IsActive)
                    {
                        // Loaded through Query rather than QueryAsNoTracking, so the flags cleared
                        // next are set on the entities read here, before AddAsync runs.
                        var lstFinancialYears =await repo.Query.Where(x => x.AppId == appId) .ToListAsync();
                        lstFinancialYears.ForEach(x => x.IsActive = false);
                    }

                    var data = request.Adapt<AccountingFinancialYear>();
                    // Request has no AppId, so it is set after mapping, from the caller's app.
                    data.AppId = appId;
                    await repo.AddAsync(data, true);

                    return Ok(new AppResponse<int>(data.Id));
                }).RequireAuthorization().WithTags("Accounting Financial Year");
        }
    }
}
