/*
 * Maps an authorized DELETE endpoint that removes a general account group along with its general
 * and subsidiary accounts. It loads the group's tree down to transactions. It refuses a missing
 * group, a group created by another app, or a group whose subsidiary accounts hold any
 * transaction. Then it removes subsidiary accounts, general accounts and finally the group.
 */
using SyreRel.API.Entities;

namespace SyreRel.API.Features.GeneralAccountGroups;

public static class DeleteGeneralAccountGroup
{
    public class EndPoint : BaseEndpoint, IEndpoint
    {

        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            app.MapDelete("/api/generalAccountGroup/{id}", async (IRepository<GeneralAccount> generalrepo, IRepository<SubsidiaryAccount> subRepo, IRepository<GeneralAccountGroup> repo, IAppManager appManager, int id) =>
            {
                var appId = appManager.GetAppId();

                // The includes load the nested collections that the transaction check and the
                // removals below walk through.
                var group = await repo.Query.Include(x => x.GeneralAccounts).ThenInclude(x => x.SubsidiaryAccounts).ThenInclude(x => x.Transactions)
                                  .FirstOrDefaultAsync(x => x.Id == id);
                if(group is null)
                {
                    return BadRequest("اطلاعات حساب کل یافت نشد");
                }

                if(group.AppId != appId)
                {
                    return BadRequest("تنها حساب هایی که توسط این مرکز ایجاد شده اند قابل حذف می باشند");
                }

                if(group.GeneralAccounts.SelectMany(x => x.SubsidiaryAccounts).SelectMany(x => x.Transactions).Any())
                {
                    return BadRequest("اطلاعات این حساب در اسناد حسابداری استفاده شده و قابل حذف نمی باشد");
                }
                // Only the last removal, of the group itself, passes true. The child accounts are
                // removed first, before their parent group.
                await subRepo.RemoveRangeAsync(group.GeneralAccounts.SelectMany(x => x.SubsidiaryAccounts),false);
                await generalrepo.RemoveRangeAsync(group.GeneralAccounts,false);
                await repo.RemoveAsync(group, true);

                return Ok("اطلاعات با موفقیت حذف گردید");
            })
            .RequireAuthorization()
            .WithTags("General Accounts Groups");
        }
    }
}
