/*
 * Maps an authorized DELETE endpoint that removes a general account together with its subsidiary
 * accounts. It loads the account with its subsidiaries and their transactions, then returns
 * BadRequest if the account is missing, belongs to another AppId, or has any transaction under any
 * subsidiary. Only then are the subsidiaries and the account removed.
 */
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Common;
using SyreRel.API.Data.Repository;
using SyreRel.API.Entities;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Features.GeneralAccounts;
public static class DeleteGeneralAccount
{
    public class EndPoint : BaseEndpoint, Abstractions.IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            app.MapDelete("/api/generalAccount/{id}", async (IRepository<GeneralAccount> repo, IRepository<SubsidiaryAccount> subRepo, IAppManager appManager, int id) =>
            {
                var appId = appManager.GetAppId();

                // Loading transactions here is what lets the usage check below see them.
                var gAccount = await repo.Query.Include(x => x.SubsidiaryAccounts).
                    ThenInclude(x => x.Transactions).FirstOrDefaultAsync(x => x.Id == id);
                if (gAccount == null)
                    return BadRequest("اطلاعات حساب کل یافت نشد");
                if (gAccount.AppId != appId)
                    return BadRequest("تنها حساب هایی که توسط این مرکز ایجاد شده اند قابل حذف می باشند");
                if (gAccount.SubsidiaryAccounts.SelectMany(x => x.Transactions).Any())
                    return BadRequest("اطلاعات این حساب در اسناد حسابداری استفاده شده و قابل حذف نمی باشد");

                // Subsidiaries are removed before their parent account, passing false here and
                // true on the next call.
                await subRepo.RemoveRangeAsync(gAccount.SubsidiaryAccounts, false);
                await repo.RemoveAsync(gAccount, true);

                return Ok("اطلاعات با موفقیت حذف گردید");
            })
            .RequireAuthorization()
            .WithTags("General Accounts");
        } 

    }
}
