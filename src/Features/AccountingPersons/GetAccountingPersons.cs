/*
 * Serves an authorized GET endpoint that lists accounting persons belonging to the caller's app,
 * one page at a time. The handler starts from a no-tracking query on the repository and limits it
 * to the current app id. It sorts by CustomId, highest first, and then adds an optional filter for
 * each Request field that has a value. ToPagedList runs the query and maps the rows to Response
 * records.
 */
using SyreRel.API.Abstractions;
using SyreRel.API.Common;
using SyreRel.API.Data.Repository;
using SyreRel.API.Entities;
using SyreRel.API.Extensions;
using SyreRel.API.Helpers.PagedList;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Features.AccountingPersons
{
    public static class GetAccountingPersons
    {
        /// <summary>
        /// Every filter is optional. A null number, or a null or blank string, leaves that filter
        /// off. Page number and size come from PagedListParams.
        /// </summary>
        public record Request : PagedListParams
        {
            public int? Id { get; set; }
            public int? CustomId { get; set; }
            public string? FirstName { get; set; }
            public string? LastName { get; set; }
            public string? Name { get; set; }
        }

        public record Response
        {
            public int Id { get; set; }
            public AccountingPersonBaseType BaseType { get; set; }
            public AccountingPersonSubType SubType { get; set; }
            public string NationalCode { get; set; } = string.Empty;
            public bool IsActive { get; set; }
            public bool IsBlackList { get; set; }
            public string? Website { get; set; }
            public string? EconomicCode { get; set; }
            public bool IsSupplier { get; set; }
            public bool IsIntermediary { get; set; }
            public long IntermediaryCommission { get; set; }
            public long FirstPeriodBalance { get; set; }
            public AccountTransactionType FirstPeriodBalanceType { get; set; }
            public bool IsCustomer { get; set; }
            public long CustomerDiscount { get; set; }
            public string? FirstName { get; set; }
            public string? LastName { get; set; }
            public DateTime? BirthDate { get; set; }
            public DateTime? MarriageDate { get; set; }
            public string? PassportNumber { get; set; }
            public string Name { get; set; } = string.Empty;
            public string? RegistrationNumber { get; set; }
            /// <summary>
            /// Has no setter, so it is worked out from BaseType on each read and always matches it.
            /// </summary>
            public string BaseTypeName { get => BaseType.GetDisplayName(); }
            public string SubTypeName { get => SubType.GetDisplayName(); }
            public int CustomId { get; set; }
        };

        public class EndPoint : BaseEndpoint, IEndpoint
        {
            public void MapEndpoint(IEndpointRouteBuilder app)
            {
                _ = app.MapGet("/api/AccountingPerson", async (IRepository<AccountingPerson> repo, IAppManager appManager, [AsParameters] Request request) =>
                {
                    // Every query is limited to this app id, so no request can return records from
                    // another app.
                    var appId = appManager.GetAppId();

                    // The ordering comes before the filters, and the later Where calls keep it.
                    // Pages therefore list the highest CustomId first.
                    var q = repo.QueryAsNoTrackingSplitQuery
                            .Where(x => x.AppId == appId)
                            .OrderByDescending(x => x.CustomId)
                            .AsQueryable();

                    // The filters combine with AND. For example, CustomId=5 together with
                    // Name="Co" returns only rows that have CustomId 5 and a Name containing "Co".
                    if (request.CustomId.HasValue)
                        q = q.Where(x => x.CustomId == request.CustomId);

                    if (request.Id.HasValue)
                        q = q.Where(x => x.Id == request.Id);

                    // The null check comes before Contains. Once this filter applies, rows with no
                    // first name are left out.
                    if (!string.IsNullOrWhiteSpace(request.FirstName))
                        q = q.Where(x => x.FirstName != null && x.FirstName.Contains(request.FirstName));

                    if (!string.IsNullOrWhiteSpace(request.LastName))
                        q = q.Where(x => x.LastName != null && x.LastName.Contains(request.LastName));

                    if (!string.IsNullOrWhiteSpace(request.Name))
                        q = q.Where(x => x.Name != null && x.Name.Contains(request.Name));

                    // The page number and page size from the request drive the paging inside
                    // ToPagedList.
                    var response = await q.ToPagedList<AccountingPerson, Response>(page: request.PageNumber, pageSize: request.PageSize);
                    return Ok(response);
                }).RequireAuthorization().WithTags("Accounting Persons");
            }
        }
    }
}
