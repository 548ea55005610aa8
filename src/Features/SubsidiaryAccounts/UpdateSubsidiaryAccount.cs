/*
 * Updates an existing subsidiary account for the current app. The PUT handler checks that the
 * route id equals the body id and runs RequestValidator. It then loads the account, rejects it if
 * another app created it, confirms the general account exists, maps the request onto the loaded
 * entity with Mapster and saves it.
 */
using SyreRel.API.Abstractions;
using SyreRel.API.Common;
using SyreRel.API.Data.Repository;
using SyreRel.API.Entities;
using SyreRel.API.Interfaces;
using FluentValidation;
using Mapster;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.EntityFrameworkCore;

namespace SyreRel.API.Features.SubsidiaryAccounts;

public static class UpdateSubsidiaryAccount
{
    public record Request
    {
        public int Id { get; set; }
        public AccountType? AccountType { get; set; }
        public int SubNumber { get; set; }
        public string Title { get; set; } = string.Empty;
        public int GeneralAccountId { get; set; }
        /// <summary>
        /// The initializer gives handlers an object rather than null when the body leaves this
        /// member out.
        /// </summary>
        public Properties Properties { get; set; } = new();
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
            RuleFor(x => x.Title).NotEmpty().WithMessage("وارد کردن عنوان الزامی می باشد")
                .MaximumLength(100).WithMessage("عنوان نمی تواند بیشتر از 100 کاراکتر باشد");

            // Casting to int? lets NotEmpty reject a missing type, and InclusiveBetween limits the
            // value to 1–3, so 4 fails. The custom message attaches only to the range rule, so a
            // null type reports FluentValidation's default message.
            RuleFor(x => (int?)x.AccountType).NotEmpty().InclusiveBetween(1,3).WithMessage(" مقدار نوع حساب معتبر نمی باشد");
        }
    }


    public class EndPoint : BaseEndpoint, IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            app.MapPut("/api/subsidiaryAccount/{id}",
                    async (IRepository<SubsidiaryAccount> repo, IRepository<GeneralAccount> generalAccRepo, IAppManager appManager, int id,
                        IValidator<Request> validator, Request request) =>
                    {
                        if (id != request.Id) return BadRequest("کد ارسال شده صحیح نمی باشد");

                        
                        var validationResult = await validator.ValidateAsync(request);
                        if (!validationResult.IsValid)
                            return BadRequest(validationResult);


                        var appId = appManager.GetAppId();

                        var sAccount = await repo.Query.FirstOrDefaultAsync(x => x.Id == request.Id);
                        if (sAccount == null) return BadRequest("اطلاعات حساب معین یافت نشد");

                        // The account is loaded by Id alone and its owner is compared here, so
                        // another app's account gets its own message instead of "not found".
                        if (sAccount.AppId != appId) return BadRequest("تنها حساب هایی که توسط این مرکز ایجاد شده اند قابل ویرایش می باشند");

                        var check = await generalAccRepo.Query.AllAsync(x => x.Id != request.GeneralAccountId);
                        if(check) return BadRequest("کد حساب کل صحیح نمی باشد");
                                

                        // Adapt copies matching members from the request onto the tracked entity.
                        // AppId is not on Request, so the stored owner stays the same.
                        sAccount = request.Adapt(sAccount);

                        await repo.UpdateAsync(sAccount, true);

                        return Ok(new AppResponse<int>(sAccount.Id));
                    })
                .WithTags("Subsidiary Accounts")
                .RequireAuthorization();
        }
    }
}
