/*
 * Deletes one subsidiary-to-general account ledger row by its route id, limited to rows that
 * belong to the caller's app.
 */
using SyreRel.API.Abstractions;
using SyreRel.API.Data.Repository;
using SyreRel.API.Entities;
using SyreRel.API.Interfaces;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.EntityFrameworkCore;

namespace SyreRel.API.Features.SubsidiaryAccountLedgers;

public static class DeleteSubsidiaryAccountLedger
{
    public class EndPoint : BaseEndpoint, IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            app.MapDelete("/api/SubsidiaryAccountLedger/{id}",
                    async (IRepository<SubsidiaryAccountLedger> repo, IAppManager appManager,  int id) =>
                    {
                        var appId = appManager.GetAppId();


                        // Matching on AppId as well as Id means a row owned by another app is
                        // treated like a missing one and gets the same 400 response.
                        var item = await repo.Query.FirstOrDefaultAsync(x => x.Id == id && x.AppId == appId);
                        if (item == null) return BadRequest("اطلاعات درخواستی یافت نشد");

                        await repo.RemoveAsync(item, true);
                
                        return Ok("اطلاعات با موفقیت حذف گردید");
                    })
                .WithTags("SubsidiaryAccountLedgers")
                .RequireAuthorization();
        }
    }
}
