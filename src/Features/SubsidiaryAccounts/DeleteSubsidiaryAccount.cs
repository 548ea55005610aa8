/*
 * Deletes a subsidiary account by id after three checks in order: it must exist, it must belong to
 * the caller's app, and it must not appear in any transaction. A failed check returns BadRequest
 * with a message and nothing is removed.
 */
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Abstractions;
using SyreRel.API.Data.Repository;
using SyreRel.API.Entities;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Features.SubsidiaryAccounts;

public static class DeleteSubsidiaryAccount
{
    public class EndPoint : BaseEndpoint, IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            app.MapDelete("/api/subsidiaryAccount/{id}", async (IRepository<SubsidiaryAccount> repo,IAppManager appManager, int id) =>
            {
                int appId = appManager.GetAppId();
                var query =
                    await repo.Query.Include(x => x.Transactions).FirstOrDefaultAsync(x => x.Id == id);
                if (query is null)
                    return BadRequest("اطلاعات حساب معین یافت نشد");
                if(query.AppId != appId)
                    return BadRequest("تنها حساب هایی که توسط این مرکز ایجاد شده اند قابل حذف می باشند");
                if (query.Transactions.Any())
                    return BadRequest("اطلاعات این حساب در اسناد حسابداری استفاده شده و قابل حذف نمی باشد");

                await repo.RemoveAsync(query, true);
                return Ok("اطلاعات با موفقیت حذف گردید");
            }).RequireAuthorization().WithTags("Subsidiary Accounts");
        }
    }
}
