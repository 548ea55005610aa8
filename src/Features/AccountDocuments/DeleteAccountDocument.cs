/*
 * Exposes an authenticated DELETE endpoint that removes an account document of the current app
 * together with its transactions, installment parts and checks. The document is loaded with those
 * collections and then refused if it is not found in this app, if it is permanent, or if it is
 * automatic and the caller's token lacks a true FromApp claim. The child rows are queued for
 * removal first, and a single save happens when the document itself is removed.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Abstractions;
using SyreRel.API.Common;
using SyreRel.API.Data.Repository;
using SyreRel.API.Entities;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Features.AccountDocuments;

public static class DeleteAccountDocument
{
    public record Request
    {
        public int AccountDocumentId { get; set; }
    }

    public class EndPoint : BaseEndpoint, IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app)
            => app.MapDelete("/api/AccountDocument/{id}", async (IRepository<AccountDocument> repo,
                    IRepository<AccountTransaction> transactionRepo,
                    IRepository<InstallmentPart> installmentPartRepo,
                    IRepository<AccountDocumentCheck> checkRepo,
                    IAppManager appManager, HttpContext httpContext,
                    [FromRoute] int id) =>
                {
                    var appId = appManager.GetAppId();

                    // Because the filter matches AppId as well as Id, a document that belongs to
                    // another app is treated as not found.
                    var accountDocument = await repo.Query.Include(x => x.Transactions)
                        .Include(x => x.InstallmentsParts)
                        .Include(x => x.Checks)
                        .FirstOrDefaultAsync(x => x.AppId == appId && x.Id == id);

                    if (accountDocument == null) return BadRequest("اطلاعات سند یافت نشد");

                    if (accountDocument.Status == AccountDocumentStatus.Permanent)
                        return BadRequest("اسناد حسابداری پس از قطعی شدن قابل حذف نیستند");

                    // Only a token the sign-in service issued to the app itself carries FromApp.
                    var fromApp = httpContext.User.FindFirst("FromApp")?.Value;
                    // If the claim is missing or cannot be parsed, isFromApp stays false, so
                    // automatic documents cannot be deleted in that case.
                    bool.TryParse(fromApp, out var isFromApp);

                    if (accountDocument.Type == DocumentType.Automatic && !isFromApp)
                        return BadRequest("سند های اتوماتیک قابل حذف نیستند");

                    // The child removals pass saveNow false and only the document removal passes
                    // true, so the only save comes after all four removals have been queued.
                    await transactionRepo.RemoveRangeAsync(accountDocument.Transactions, saveNow: false);
                    await installmentPartRepo.RemoveRangeAsync(accountDocument.InstallmentsParts, saveNow: false);
                    await checkRepo.RemoveRangeAsync(accountDocument.Checks, saveNow: false);
                    await repo.RemoveAsync(accountDocument, saveNow: true);

                    return Ok("اطلاعات با موفقیت حذف گردید");
                })
                .RequireAuthorization()
                .WithTags("Account Documents");
    }
}
