/*
 * Creates a subsidiary account over HTTP POST. The request is first checked by RequestValidator,
 * then the referenced general account must exist. The request is then mapped onto a
 * SubsidiaryAccount entity, stamped with the current app id and saved. A failed check returns
 * BadRequest with the validation result or a message; success returns the new entity's id wrapped
 * in AppResponse.
 */
using FluentValidation;
using Mapster;
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Abstractions;
using SyreRel.API.Common;
using SyreRel.API.Data.Repository;
using SyreRel.API.Entities;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Features.SubsidiaryAccounts;

public static class CreateSubsidiaryAccount
{
   
    /// <summary>
    /// AccountType is nullable so that a missing value reaches the validator as null.
    /// </summary>
    public record Request
    {
        public AccountType? AccountType { get; set; }
        public int SubNumber { get; set; }
        public string Title { get; set; } = string.Empty;
        public int GeneralAccountId { get; set; }
        public Properties Properties { get; set; } = new Properties();
    }

    public record Properties
    {
        public bool ControlNatureOfThePeriod { get; set; }
        public bool Currency { get; set; }
        public bool Convertible { get; set; }
        public bool HasAccountingObject { get; set; }
        public bool FollowUp { get; set; }
    }

    public class RequestValidator : AbstractValidator<Request>
    {
        public RequestValidator()
        {
            RuleFor(x => x.Title).NotEmpty().WithMessage("وارد کردن عنوان الزامی می باشد").MaximumLength(100).WithMessage("عنوان نمی تواند بیشتر از 100 کاراکتر باشد");
            // Casting to int? lets NotEmpty reject a missing type (null, or 0), and
            // InclusiveBetween keeps the numeric value within 1 to 3, so 4 fails.
            RuleFor(x => (int?)x.AccountType).NotEmpty().InclusiveBetween(1, 3).WithMessage(" مقدار نوع حساب معتبر نمی باشد");
        }
    }

    public class EndPoint : BaseEndpoint, IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            app.MapPost("/api/subsidiaryAccount", async (IRepository<SubsidiaryAccount> repo, IRepository<GeneralAccount> generalAccRepo,IAppManager appManager,IValidator<Request> validator, Request request) =>
            {
                var validationRes = await validator.ValidateAsync(request);
                if (!validationRes.IsValid)
                    return BadRequest(validationRes);
                // AllAsync is true when no general account has the requested id, including when
                // the table is empty, so true here means the reference is invalid.
                var generalAccountExists = await generalAccRepo.Query.AllAsync(x => x.Id != request.GeneralAccountId);
                if (generalAccountExists)
                    return BadRequest("کد حساب کل صحیح نمی باشد");
                // Mapster copies the matching properties onto the entity; AppId is not in the
                // request and is taken from the app manager instead.
                var subAcc = request.Adapt<SubsidiaryAccount>();
                subAcc.AppId = appManager.GetAppId();
                await repo.AddAsync(subAcc, true);
                // The id returned here is the one on subAcc after AddAsync has run.
                return Ok(new AppResponse<int>(subAcc.Id));
            }).RequireAuthorization().WithTags("Subsidiary Accounts");
        }
    }
}
