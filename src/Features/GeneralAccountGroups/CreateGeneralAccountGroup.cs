/*
 * Maps an authorized POST endpoint that validates the request, maps it onto a new general account
 * group stamped with the caller's app id, saves it and returns the new id in an AppResponse. The
 * validator checks only that the group type's numeric value lies in 1..3, so Title is not checked
 * here.
 */
namespace SyreRel.API.Features.GeneralAccountGroups;

public static class CreateGeneralAccountGroup
{
    public record Request
    {
        public string Title { get; set; } = string.Empty;
        public GeneralAccountGroupType AccountType { get; set; }
    }

    public class RequestValidator : AbstractValidator<Request>
    {
        public RequestValidator()
        {
            // An omitted AccountType binds to the enum default 0, which this range rejects.
            RuleFor(x => (int)x.AccountType ).InclusiveBetween(1, 3);
        }
    }

    public class EndPoint : BaseEndpoint, IEndpoint
    {

        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            app.MapPost("/api/generalAccountGroup", async (IRepository<GeneralAccountGroup> repo, IAppManager appManager, IValidator<Request> validator, Request request) =>
            {
                var valResult = await validator.ValidateAsync(request);
                if (!valResult.IsValid)
                {
                    return BadRequest(valResult);
                }
                var appId = appManager.GetAppId();
                var data = request.Adapt<GeneralAccountGroup>();
                data.AppId = appId;
                // The response below reads data.Id after this call, which passes true.
                await repo.AddAsync(data, true);
                return Ok(new AppResponse<int>(data.Id));
            })
            .RequireAuthorization()
            .WithTags("General Accounts Groups");
        }
    }
}
