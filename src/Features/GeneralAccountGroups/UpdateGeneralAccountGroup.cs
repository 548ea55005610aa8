/*
 * Handles an authorized HTTP PUT that changes a general account group's title and account type.
 * The route id must match the body id, and the request must pass FluentValidation. The group is
 * then loaded through the repository and must carry the caller's app id from IAppManager. After
 * that, Mapster copies the request onto the loaded entity and the repository saves it. Each failed
 * check returns a bad request.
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
using SyreRel.API.Services;

namespace SyreRel.API.Features.GeneralAccountGroups
{
    public static class UpdateGeneralAccountGroup
    {
        public record Request
        {
            public int Id { get; set; }
            public string Title { get; set; } = string.Empty;
            public GeneralAccountGroupType AccountType { get; set; }
        }
        public class RequestValidator : AbstractValidator<Request>
        {
            public RequestValidator()
            {
                // Casting to int checks the enum's numeric value, so only 1 through 3 pass; an
                // undefined value such as 0 or 4 fails.
                RuleFor(x => (int)x.AccountType).InclusiveBetween(1, 3);
            }
        }
        public class EndPoint : BaseEndpoint, IEndpoint
        {
            public void MapEndpoint(IEndpointRouteBuilder app)
            {
                app.MapPut(
                    "/api/generalAccountGroup/{id}", async (
                    [FromServices] IRepository<GeneralAccountGroup> repo,
                    IAppManager appManager,
                    IValidator<Request> validator,
                    Request request, int id) =>
                    {
                        // A PUT to /5 whose body has Id 7 is rejected here, before validation or
                        // any database query.
                        if (id != request.Id)
                        {
                            return BadRequest("کد ارسال شده صحیح نمی باشد");
                        }
                        var validate = await validator.ValidateAsync(request);
                        if (!validate.IsValid)
                        {
                            return BadRequest(validate);
                        }
                        var requestAppId = appManager.GetAppId();
                        var group = await repo.Query.FirstOrDefaultAsync(x => x.Id == request.Id);
                        // A missing group and one created under another app id are both refused,
                        // so a caller can edit only its own app's groups.
                        if (group is null)
                        {
                            return BadRequest("اطلاعات گروه یافت نشد");
                        }
                        else if (group.AppId != requestAppId)
                        {
                            return BadRequest("تنها حساب هایی که توسط این مرکز ایجاد شده اند قابل ویرایش می باشند");
                        }
                        // Adapt copies the request's properties onto the loaded entity, including
                        // Id, which already matches it.
                        group = request.Adapt(group);
                        await repo.UpdateAsync(group, true);
                        return Ok("اطلاعات با موفقیت ویرایش گردید");
                    }
                    ).WithTags("General Accounts Groups").RequireAuthorization();
            }
        }
    }
}
