/*
 * Returns, in one unpaged list, every subsidiary account that the repository's untracked query
 * yields; untracked reading fits since nothing is saved.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Abstractions;
using SyreRel.API.Data.Repository;
using SyreRel.API.Entities;

namespace SyreRel.API.Features.SubsidiaryAccounts;

public static class GetSubsidiaryAccount
{
    public class EndPoint : BaseEndpoint, IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            app.MapGet("/api/subsidiaryAccount", async (IRepository<SubsidiaryAccount> repo) =>
            {
                var subsidiaryAccounts = await repo.QueryAsNoTracking.ToListAsync();
                return Ok(subsidiaryAccounts);
            }).RequireAuthorization().WithTags("Subsidiary Accounts");
        }
    }
}
