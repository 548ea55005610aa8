/*
 * Handles PUT requests that edit one financial year of the caller's app. It loads the record by
 * route id and app id, then applies the same date-order and overlap checks as creation, leaving
 * the record itself out of the overlap search. If the request marks the year active, it clears the
 * active flag on the app's years. Finally it maps the request onto the loaded entity and updates
 * it.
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

public static class UpdateFinancialYear
{
    public record Request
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
            app.MapPut("/api/FinancialYear/{id}", async (IRepository<AccountingFinancialYear> repo,
                 IAppManager appManager,
                int id,
                Request request) =>
                {
                    int appId = appManager.GetAppId();

                    AccountingFinancialYear? data = await repo.Query
                        .FirstOrDefaultAsync(x => x.Id == id && x.AppId == appId);
                    if (data == null)
                    {
                        return BadRequest("اطلاعات درخواستی یافت نشد");
                    }

                    if (request.EndDate < request.StartDate)
                    {
                        return BadRequest("تاریخ پایان نمی تواند. قبل از تاریخ شروع باشد");
                    }

                    // Without x.Id != id, an edit that keeps or narrows its own dates would always
                    // collide with the stored copy of itself.
                    bool isExistSelectedFinancialYear = await repo.Query
                        .AnyAsync(x =>
                            x.AppId == appId &&
                            x.StartDate <= request.EndDate &&
                            request.StartDate <= x.EndDate &&
                            x.Id != id);
                    if (isExistSelectedFinancialYear)
                    {
                        return BadRequest("بازه این دوره مالی با یکی از بازه های موجود در سیستم تداخل دارد");
                    }

                    if (request.IsActive)
                    {
                        // The edited record is in this list too, so its flag is cleared here as
                        // well; the mapping below then writes request.IsActive, which is true,
                        // back onto data.
                        var lstFinancialYears = await repo.Query.Where(x => x.AppId == appId).ToListAsync();
                        lstFinancialYears.ForEach(x => x.IsActive = false);
                    }

                    // The with expression replaces any Id sent in the body with the route id, so
                    // the mapping cannot change the entity's key. Adapt(data) writes onto the
                    // loaded instance instead of creating a new one.
                    data = (request with { Id = id }).Adapt(data);
                    await repo.UpdateAsync(data, true);

                    return Ok("اطلاعات با موفقیت ویرایش گردید");
                }).RequireAuthorization().WithTags("Accounting Financial Year");
        }
    }
}
