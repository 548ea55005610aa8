/*
 * Deletes one accounting person of the caller's app over an authorized DELETE route, together with
 * its addresses, phone numbers and accounting objects. One query loads the person with those
 * collections and the objects' transactions. The delete is refused when any linked object has a
 * transaction. Otherwise the children are removed before the person.
 */
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Abstractions;
using SyreRel.API.Data.Repository;
using SyreRel.API.Entities;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Features.AccountingPersons;

public static class DeleteAccountingPerson
{
    public class EndPoint : BaseEndpoint, IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            app.MapDelete("/api/AccountingPerson/{id}",
                    async (IRepository<AccountingPerson> repo, IRepository<AccountingPersonAddress> addressRepo,
                        IRepository<AccountingPersonPhone> phoneRepo, IRepository<AccountingObject> accObjRepo,
                        IAppManager appManager, int id) =>
                    {
                        var appId = appManager.GetAppId();
                        // Filtering on AppId as well as Id means an id that belongs to another app
                        // gets the same BadRequest as an id that doesn't exist.
                        var person = await repo.Query.Include(x => x.Addresses).Include(x => x.PhoneNumbers)
                            .Include(x => x.AccountingObjects).ThenInclude(x => x.Transactions)
                            .FirstOrDefaultAsync(x => x.Id == id && x.AppId == appId);

                        if (person == null)
                            return BadRequest("اطلاعات درخواستی یافت نشد");

                        // Transactions were loaded through ThenInclude, so this check runs on the
                        // loaded data; a single transaction on any object blocks the whole delete
                        // and nothing is removed.
                        if (person.AccountingObjects.Any(x => x.Transactions.Any()))
                            return BadRequest("اطلاعات این شخص در اسناد حسابداری استفاده شده و قابل حذف نمی باشد");

                        // The dependent rows are removed first, each call passing false; only the
                        // final removal of the person passes true.
                        await addressRepo.RemoveRangeAsync(person.Addresses, false);
                        await phoneRepo.RemoveRangeAsync(person.PhoneNumbers, false);
                        await accObjRepo.RemoveRangeAsync(person.AccountingObjects, false);
                        await repo.RemoveAsync(person, true);
                        return Ok("اطلاعات با موفقیت حذف گردید");
                    })
                .WithTags("Accounting Persons")
                .RequireAuthorization();
        }
    }
}
