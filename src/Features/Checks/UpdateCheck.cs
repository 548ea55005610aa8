/*
 * Handles PUT /api/Check/{id} for authenticated callers in four steps. It checks that the route id
 * matches the body Id, validates the body, and loads the check only within the caller's app. It
 * then copies the request fields onto that check with Mapster and saves it. Each failure returns
 * BadRequest with a fixed message or the validation result, and success returns Ok with a message.
 */
using System.ComponentModel.DataAnnotations;
using FluentValidation;
using Mapster;
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Common;
using SyreRel.API.Data.Repository;
using SyreRel.API.Entities;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Features.Checks;

public static class UpdateCheck
{
    /// <summary>
    /// Holds the editable fields of a check; the constructor sets Title to empty so it is never
    /// null before binding fills it.
    /// </summary>
    public record Request
    {
        public Request()
        {
            Title = string.Empty;
        }

        public int Id { get; set; }
        public AccountingCheckType CheckType { get; set; }
        public string Title { get; set; }
        public DateTime IssueDate { get; set; }
        public DateTime DueDate { get; set; }
        public string Bank { get; set; }
        public string CheckNumber { get; set; }
        public long Amount { get; set; }
        public int AccountingObjectId { get; set; }
        public string Comment { get; set; }
        public CheckStatus? Status { get; set; }

        [MaxLength(100)]
        public string Issuer { get; set; }

        [MaxLength(100)]
        public string PatientName { get; set; }

        [MaxLength(500)]
        public string SayadCode { get; set; }

        [MaxLength(100)]
        public string BankBranch { get; set; }

        [MaxLength(100)]
        public string BankBranchCode { get; set; }

        [MaxLength(100)]
        public string ReceiverName { get; set; }

        public bool HaveUnderwriting { get; set; }
        public bool HaveGuarantor { get; set; }
    }

    /// <summary>
    /// Only Title has rules here: it must be non-empty and at most 100 characters, so a blank or
    /// 101-character title is rejected.
    /// </summary>
    public class RequestValidator : AbstractValidator<Request>
    {
        public RequestValidator()
        {
            RuleFor(x => x.Title).NotEmpty().WithMessage("وارد کردن عنوان الزامی می باشد")
                .MaximumLength(100).WithMessage("عنوان نمی تواند بیشتر از 100 کاراکتر باشد");
        }
    }

    public class EndPoint : BaseEndpoint, Abstractions.IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            app.MapPut("/api/Check/{id}", async (IRepository<Check> repo, IAppManager appManager, IValidator<Request> validator, int id, Request request) =>
                {
                    // The mismatch check runs before validation and lookup, so PUT /api/Check/5
                    // with body Id 6 returns BadRequest without touching the database.
                    if (id != request.Id)
                        return BadRequest("کد ارسال شده صحیح نمی باشد");

                    var appId = appManager.GetAppId();

                    var result = await validator.ValidateAsync(request);
                    if (!result.IsValid)
                        return BadRequest(result);

                    // Matching on AppId as well as Id means a check from another app is treated
                    // the same as a missing one.
                    var entity = await repo.Query.FirstOrDefaultAsync(x => x.Id == request.Id && x.AppId == appId);
                    if (entity == null)
                        return BadRequest("اطلاعات درخواستی یافت نشد");

                    entity.AppId = appId;
                    // Adapt copies the Request's matching properties onto the loaded entity,
                    // replacing its stored values.
                    request.Adapt(entity);

                    // The entity is saved only after it passes the id match, validation and lookup
                    // checks.
                    await repo.UpdateAsync(entity, true);

                    return Ok("اطلاعات با موفقیت ویرایش گردید");
                })
                .RequireAuthorization()
                .WithTags("Checks");
        }
    }
}
