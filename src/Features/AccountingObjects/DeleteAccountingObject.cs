/*
 * Maps an authorized DELETE route that removes one accounting object owned by the current app,
 * along with its subsidiary accounts. It loads the object with its subsidiary accounts and
 * transactions in a single query. It answers with a bad request if the object is not found for
 * this app or if it has any transactions. Otherwise it removes the subsidiary accounts first and
 * then the object itself.
 */
using Microsoft.EntityFrameworkCore;
using SyreRel.API;
using SyreRel.API.Abstractions;
using SyreRel.API.Data.Repository;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Features.AccountingObjects
{
    public static class DeleteAccountingObject
    {
        public class EndPoint() : BaseEndpoint, IEndpoint
        {
            public void MapEndpoint(IEndpointRouteBuilder app)
            {
                app.MapDelete("/api/AccountingObject/{id}",
                    async (IRepository<SyreRel.API.Entities.AccountingObject> repo,
                           IRepository<SyreRel.API.Entities.AccountingObjectSubsidiaryAccount> subRepo,
                           IAppManager appManager,
                           int id) =>
                    {
                        var appId = appManager.GetAppId();
                        // Matching on AppId as well as id means an id that belongs to another app
                        // is reported as not found.
                        var accObj = await repo.Query
                                                 .Include(x => x.SubsidiaryAccounts)
                                                 .Include(x => x.Transactions)
                                                 .FirstOrDefaultAsync(x => x.Id == id && x.AppId == appId);
                        if (accObj == null)
                        {
                            return BadRequest("اطلاعات درخواستی یافت نشد");
                        }
                        // A single transaction is enough to block deletion, so the object and its
                        // subsidiary accounts are both kept.
                        if (accObj.Transactions.Any())
                        {
                            return BadRequest("این حساب در اسناد حسابداری استفاده شده و قابل حذف نمی باشد");
                        }
                        // This relies on the Include calls above, because without them the
                        // SubsidiaryAccounts collection would not be loaded here.
                        await subRepo.RemoveRangeAsync(accObj.SubsidiaryAccounts, false);
                        await repo.RemoveAsync(accObj, true);
                        return Ok("اطلاعات با موفقیت حذف گردید");
                    })
                    .RequireAuthorization()
                    .WithTags("Accounting Objects");
            }
        }
    }
}
