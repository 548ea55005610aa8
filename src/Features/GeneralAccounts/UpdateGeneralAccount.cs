/*
 * Maps an authorized PUT endpoint that edits a general account belonging to the caller's app. The
 * request must pass validation, and its Id must match the route id. The account must exist and
 * belong to the app. The requested GroupId must name a group of this app or one shared by every
 * app. Only then are the request's fields mapped onto the loaded entity and saved.
 */
namespace SyreRel.API.Features.GeneralAccounts;

public static class UpdateGeneralAccount
{

    public record Request
    {
        public int Id { get; set; }
        public AccountType? AccountType { get; set; }
        public int GeneralNumber { get; set; }
        public string Title { get; set; } = string.Empty;
        public int? GeneralType { get; set; }
        public int? AccountModality { get; set; }
        public int? AccountStatus { get; set; }
        public int? AccountCondition { get; set; }
        public int? GroupId { get; set; }
        public bool ShowInBalanceDetailsSheet { get; set; }
        /// <summary>
        /// Order is nullable yet starts at 0, so an omitted value binds as 0 while an explicit null
        /// stays null.
        /// </summary>
        public int? Order { get; set; } = 0;
    }

    public class RequestValidator : AbstractValidator<Request>
    {
        public RequestValidator()
        {
            RuleFor(x => x.Title).NotEmpty().WithMessage("وارد کردن عنوان الزامی می باشد")
                .MaximumLength(100).WithMessage("عنوان نمی تواند بیشتر از 100 کاراکتر باشد");

            // The int? cast lets NotEmpty reject a missing type, and a given value must also fall
            // within 1..3. The message is attached only to the range rule.
            RuleFor(x => (int?)x.AccountType).NotEmpty().InclusiveBetween(1, 3).WithMessage(" مقدار نوع حساب معتبر نمی باشد");
        }
    }

    public class EndPoint : BaseEndpoint, IEndpoint
    {

        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            app.MapPut("/api/generalAccount/{id}", async (IRepository<GeneralAccount> repo, IRepository<GeneralAccountGroup> accGroupRepo, IAppManager appManager, int id, IValidator<Request> validator, Request request) =>
            {
                var valResult = await validator.ValidateAsync(request);
                if (!valResult.IsValid)
                {
                    return BadRequest(valResult);
                }
                // This runs after validation, so a mismatched body id is reported only once the
                // fields are valid.
                if (id != request.Id)
                {
                    return BadRequest("کد ارسال شده صحیح نمی باشد");
                }

                var appId = appManager.GetAppId();
                

                var gAccount = await repo.Query.FirstOrDefaultAsync(x => x.Id == request.Id);
                if(gAccount is null)
                {
                    return BadRequest("اطلاعات حساب کل یافت نشد");
                }

                 if (gAccount.AppId != appId)
                {
                    return BadRequest("تنها حساب هایی که توسط این مرکز ایجاد شده اند قابل ویرایش می باشند");
                }
                // AllAsync is true when no group of this app, or shared by every app, has the
                // requested GroupId, including when there is none. That case is rejected.
                var group = await accGroupRepo.Query.Where(x => x.AppId == null || x.AppId == appId)
                    .AllAsync(x => x.Id != request.GroupId);
                if(group)
                {
                    return BadRequest("کد گروه صحیح نمی باشد");
                }
                // Adapt copies the request onto the loaded entity, including Id, which by now
                // equals the route id.
                gAccount = request.Adapt(gAccount);
                await repo.UpdateAsync(gAccount, true);
                return Ok("اطلاعات با موفقیت ویرایش گردید");
            })
            .RequireAuthorization()
            .WithTags("General Accounts");
        }
    }
}
