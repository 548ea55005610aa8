/*
 * Handles a PUT that replaces an existing accounting document's fields, transactions and check
 * links. The route id must match the body id, and then the FluentValidation rules run. The
 * document is loaded with its transactions and checks, scoped to the caller's app id. Finalized
 * documents are refused, and automatic ones can be edited only when the caller's FromApp claim
 * parses as true. Mapster copies the request onto the entity, the creator, custom type and
 * creation dates are restored, and the repository saves the result.
 */
using FluentValidation;
using Mapster;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Abstractions;
using SyreRel.API.Common;
using SyreRel.API.Data.Repository;
using SyreRel.API.Entities;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Features.AccountDocuments;

public class UpdateAccountDocument
{
    public record Request
    {
        public int Id { get; set; }
        public DateTime RegisterDate { get; set; } = DateTime.Now;
        public string Description { get; set; }
        public DocumentType Type { get; set; }
        public AccountDocumentStatus Status { get; set; }
        public string CreatorId { get; set; }
        public int? CustomType { get; set; }
        public ICollection<TransactionDto> Transactions { get; set; }
        public ICollection<CheckDto> Checks { get; set; }

        public record TransactionDto
        {
            public int? AccountingObjectId { get; set; }
            public long Amount { get; set; }
            public string Description { get; set; } = string.Empty;
            public int SubsidiaryAccountId { get; set; }
            public AccountTransactionType TransactionType { get; set; }
        }

        public record CheckDto(int CheckId);
    }

    public class RequestValidator : AbstractValidator<Request>
    {
        public RequestValidator()
        {
            // Transactions must be non-empty, have no zero amount, and balance so that the
            // creditor total equals the debtor total. The null guards in the Must rules matter
            // because these rules still run after NotEmpty fails on a null list.
            RuleFor(x => x.Transactions)
                .NotEmpty().WithMessage("لیست تراکنش ها نمی تواند خالی باشد")
                .Must((_, t) => t == null || t.All(n => n.Amount != 0)).WithMessage("مبلغ صفر برای تراکنش ها مجاز نمی باشد")
                .Must((_, t) =>
                {
                    if (t == null)
                        return true;
                    // For example, creditors of 500 and 200 against a debtor of 700 give 700 - 700
                    // = 0 and pass. A creditor of 500 against a debtor of 300 leaves 200 and
                    // fails.
                    var creditor = t.Where(x => x.TransactionType == AccountTransactionType.Creditor).Sum(x => x.Amount);
                    var debtor = t.Where(x => x.TransactionType == AccountTransactionType.Debtor).Sum(x => x.Amount);
                    return creditor - debtor == 0;
                })
                .WithMessage("مجموع مبلغ بدهکار و بستانکار معتبر نیست");
        }
    }

    public class EndPoint : BaseEndpoint, IEndpoint
    {
        async Task<IResult> UpdateDocument
        (
            IRepository<AccountDocument> repo,
            IAppManager appManager,
            IValidator<Request> validator,
            HttpContext httpContext,
            int id,
            [FromBody] Request request
        )
        {
            // Rejecting a mismatch keeps the document that is loaded and checked the same as the
            // one the body describes.
            if (id != request.Id)
                return BadRequest("کد ارسال شده صحیح نمی باشد");
            
            var validationResult = await validator.ValidateAsync(request);
            if (!validationResult.IsValid)
                return BadRequest(validationResult);
            
            var appId = appManager.GetAppId();
            
            // Because the filter uses the app id as well as the id, a document that belongs to
            // another app comes back as not found.
            var document = await repo.Query.Include(x => x.Transactions)
                .Include(x => x.Checks)
                .Where(x => x.AppId == appId && x.Id == request.Id)
                .FirstOrDefaultAsync();
            
            if (document == null)
                return BadRequest("اطلاعات  سند یافت نشد");
            if (document.Status == AccountDocumentStatus.Permanent)
                return BadRequest("اسناد حسابداری پس از قطعی شدن قابل حذف نیستند");

            // Only a token the sign-in service issued to the app itself carries FromApp.
            var fromApp = httpContext.User.FindFirst("FromApp")?.Value;
            // A missing or unparsable claim leaves isFromApp false, so such callers cannot edit
            // automatic documents.
            bool.TryParse(fromApp, out var isFromApp);

            if (document.Type == DocumentType.Automatic && !isFromApp)
                return BadRequest("سند های اتوماتیک قابل ویرایش نیستند");
            
            // Adapt copies matching request properties, including CreatorId and CustomType. The
            // stored values are therefore captured first and written back afterwards, so the
            // request cannot change them.
            var creatorId = document.CreatorId;
            var oldDate = document.CreateDate;
            var customType = document.CustomType;
            document = request.Adapt(document);
            document.CreateDate = oldDate;
            // Every transaction and check left after mapping is stamped with the document's
            // original creation date.
            document.Transactions.ForEach(x => x.CreateDate = oldDate);
            document.CreatorId = creatorId;
            document.CustomType = customType;
            // Checks are stamped only when the collection is non-null and has entries.
            if (document.Checks?.Any() == true)
            {
                document.Checks.ForEach(x => x.CreateDate = oldDate);
            }
            await repo.UpdateAsync(document);
            return Ok(new { document.Id, document.CustomId });
        }


        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            // RequireAuthorization keeps unauthenticated callers from reaching the handler, so the
            // FromApp claim read above always comes from an authenticated user.
            app.MapPut("/api/AccountDocument/{id}", UpdateDocument).RequireAuthorization().WithTags("Account Documents");
        }
    }
}
