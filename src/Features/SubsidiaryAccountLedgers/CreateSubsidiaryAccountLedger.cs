/*
 * Creates the link between a subsidiary account and a general account for the current app. The
 * handler checks that both ids exist, deletes any link the app already has for that subsidiary
 * account, then saves the new one, so posting again replaces the link instead of adding another.
 */
using SyreRel.API.Abstractions;
using SyreRel.API.Data.Repository;
using SyreRel.API.Entities;
using SyreRel.API.Interfaces;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.EntityFrameworkCore;

namespace SyreRel.API.Features.SubsidiaryAccountLedgers;

public static class CreateSubsidiaryAccountLedger
{
    public record Request
    {
        public int SubsidiaryAccountId { get; set; }
        public int GeneralAccountId { get; set; }
    }


    public class EndPoint : BaseEndpoint, IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            app.MapPost("/api/SubsidiaryAccountLedger",
                    async (IRepository<SubsidiaryAccountLedger> repo, IRepository<SubsidiaryAccount> subRepo, IRepository<GeneralAccount> gRepo, IAppManager appManager, Request request) =>
                    {
                        var appId = appManager.GetAppId();

                        // AllAsync with a not-equal test is true when no row has the id, and also
                        // when the query returns no rows at all. For example, with rows 1 and 2
                        // and a request id of 5 it gives true and a 400.
                        var subsidiaryAccountMissing = await subRepo.Query.AllAsync(s => s.Id != request.SubsidiaryAccountId);
                        if (subsidiaryAccountMissing) return BadRequest("کد معین صحیح نمی باشد");


                        var generalAccountMissing = await gRepo.Query.AllAsync(s => s.Id != request.GeneralAccountId);
                        if (generalAccountMissing) return BadRequest($"کد {request.GeneralAccountId} در حساب های کل صحیح نمی باشد");


                        var ledger = new SubsidiaryAccountLedger()
                        {
                            AppId = appId,
                            SubsidiaryAccountId = request.SubsidiaryAccountId,
                            GeneralAccountId = request.GeneralAccountId
                        };

                        // ExecuteDeleteAsync runs the delete straight in the database rather than
                        // through the change tracker, so it takes effect before the add below is
                        // saved.
                        await repo.Query.Where(x => x.AppId == appId && x.SubsidiaryAccountId == request.SubsidiaryAccountId)
                            .ExecuteDeleteAsync();

                        await repo.AddAsync(ledger, true);

                        return Ok("اطلاعات با موفقیت ثبت گردید");
                    })
                .WithTags("SubsidiaryAccountLedgers")
                .RequireAuthorization();
        }
    }
}
