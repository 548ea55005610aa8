/*
 * Handles DELETE requests for one financial year of the caller's app: it looks the year up by
 * route id and app id, and removes it if found.
 */
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Abstractions;
using SyreRel.API.Data.Repository;
using SyreRel.API.Entities;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Features.FinancialYears;

public static class DeleteFinancialYear
{
    public class EndPoint : BaseEndpoint, IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            app.MapDelete("/api/FinancialYear/{id}", async (IRepository<AccountingFinancialYear> repo,
                 IAppManager appManager,
                int id) =>
                {
                    int appId = appManager.GetAppId();

                    // Matching on AppId as well as Id means an id that belongs to another app gets
                    // the same not-found response as an id that does not exist.
                    AccountingFinancialYear? data = await repo.Query
                        .FirstOrDefaultAsync(x => x.Id == id && x.AppId == appId);
                    if (data == null)
                    {
                        return BadRequest("اطلاعات درخواستی یافت نشد");
                    }

                    await repo.RemoveAsync(data, true);

                    return Ok("اطلاعات با موفقیت حذف گردید");
                }).RequireAuthorization().WithTags("Accounting Financial Year");
        }
    }
}
