/*
 * Registers an authorized POST endpoint that creates a check for the caller's app. The handler
 * reads the app id, validates the request, and confirms that the referenced accounting object
 * exists in that same app. It then maps the request onto a Check entity by property name, stamps
 * it with the app id, adds it through the repository and returns the new entity's Id. Each failed
 * step returns a bad request before anything is added.
 */
using System.ComponentModel.DataAnnotations;
using FluentValidation;
using Mapster;
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Abstractions;
using SyreRel.API.Common;
using SyreRel.API.Data.Repository;
using SyreRel.API.Entities;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Features.Checks;

public static class CreateCheck
{
    public record Request
    {
        public AccountingCheckType CheckType { get; set; }
        public string Title { get; set; } = string.Empty;

        public DateTime IssueDate { get; set; }
        public DateTime DueDate { get; set; }
        public string? Bank { get; set; }
        public string? CheckNumber { get; set; }
        public long Amount { get; set; }

        public int AccountingObjectId { get; set; }

        public string? Comment { get; set; }
        public CheckStatus? Status { get; set; }


        [MaxLength(100)] public string? Issuer { get; set; }
        [MaxLength(100)] public string? PatientName { get; set; }
        [MaxLength(500)] public string? SayadCode { get; set; }
        [MaxLength(100)] public string? BankBranch { get; set; }
        [MaxLength(100)] public string? BankBranchCode { get; set; }
        [MaxLength(100)] public string? ReceiverName { get; set; }

        public bool HaveUnderwriting { get; set; }
        public bool HaveGuarantor { get; set; }
    }

    public class RequestValidator : AbstractValidator<Request>
    {
        public RequestValidator()
        {
            // Title must be non-empty and no longer than 100 characters, and each rule carries its
            // own error message.
            RuleFor(x => x.Title).NotEmpty().WithMessage("وارد کردن عنوان الزامی می باشد")
                .MaximumLength(100).WithMessage("عنوان نمی تواند بیشتر از 100 کاراکتر باشد");

            // The cast to int? lets a missing Status pass, because InclusiveBetween skips null
            // values; a status that is set must have the underlying value 1 or 2.
            RuleFor(x => (int?)x.Status).InclusiveBetween(1, 2);
        }
    }

    public class EndPoint : BaseEndpoint, IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            app.MapPost("/api/Check", async (IRepository<Check> repo, IRepository<AccountingObject> accObjectRepo, IAppManager appManager, IValidator<Request> validator, Request request) =>
            {
                var appId = appManager.GetAppId();
                var validate = await validator.ValidateAsync(request);
                if (!validate.IsValid) return BadRequest(validate);

                // Filtering by appId as well as id makes an accounting object that belongs to
                // another app fail in the same way as an unknown id.
                var accExist = await accObjectRepo.Query.AnyAsync(x => x.Id == request.AccountingObjectId && x.AppId == appId);

                if (!accExist) return BadRequest("کد حساب تفضیل صحیح نمی باشد");


                var model = request.Adapt<Check>();
                // AppId is set after mapping, so the saved check belongs to the caller's app
                // whatever the mapping produced.
                model.AppId = appId;

                await repo.AddAsync(model);

                return Ok(new { model.Id });
            }).RequireAuthorization().WithTags("Checks");
        }
    }
}
