/*
 * Registers an authorized DELETE endpoint that removes one of the caller's app's checks by id. It
 * refuses the delete when the check is missing or is already linked to accounting documents.
 */
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Abstractions;
using SyreRel.API.Data.Repository;
using SyreRel.API.Entities;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Features.Checks;

public static class DeleteCheck
{
    public class EndPoint : BaseEndpoint, IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            app.MapDelete("/api/Check/{id}",async (IRepository<Check> repo, IAppManager appManager, int id) =>
            {
                var appId = appManager.GetAppId();
                // Including AccountDocumentChecks loads the links that the usage test below
                // inspects, and the AppId filter makes another app's check look missing.
                var model = await repo.Query.Include(x=>x.AccountDocumentChecks).FirstOrDefaultAsync(x => x.Id == id && x.AppId == appId);
                if (model is null) return BadRequest("اطلاعات درخواستی یافت نشد");

                if(model.AccountDocumentChecks.Any()) return BadRequest("این چک در اسناد حسابداری استفاده شده و قابل حذف نمی باشد");

                await repo.RemoveAsync(model);
                return Ok("اطلاعات با موفقیت حذف گردید");

            }).RequireAuthorization().WithTags("Checks");
        }
    }
}
