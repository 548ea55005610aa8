/*
 * Serves an authorized GET endpoint that returns one page of checks belonging to the caller's app.
 * The handler starts from a no-tracking, split query scoped to the current app id. It narrows that
 * query with each request filter that is set and orders it only when both ordering fields are
 * given. It then hands the query to ToPagedList, which turns it into a page of Response items.
 * Every filter is added with another Where, so all set filters must match together.
 */
using SyreRel.API.Abstractions;
using SyreRel.API.Common;
using SyreRel.API.Data.Repository;
using SyreRel.API.Entities;
using SyreRel.API.Extensions;
using SyreRel.API.Features.Transactions;
using SyreRel.API.Helpers.PagedList;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Features.Checks;

public static class GetChecks
{
    /// <summary>
    /// Bound from the query string through AsParameters, and PageNumber and PageSize come from
    /// PagedListParams. A null or empty field adds no filter.
    /// </summary>
    public record Request : PagedListParams
    {
        /// <summary>
        /// From and UpTo compare only the date part of CreateDate and both ends are inclusive, so
        /// setting both to the same day returns every check created that day, whatever its time.
        /// </summary>
        public DateTime? From { get; set; }
        public DateTime? UpTo { get; set; }
        public GetTransactions.OrderType? OrderType { get; set; }
        public GetTransactions.OrderBy? OrderBy { get; set; }
        public int? AccountingObjectId { get; set; }
        /// <summary>
        /// ExactCheckNumber needs an equal check number, while SimilarCheckNumber needs a substring
        /// match; if both are set, both apply.
        /// </summary>
        public string? ExactCheckNumber { get; set; }
        public string? SimilarCheckNumber { get; set; }
        public DateTime? IssueDate { get; set; }
        public DateTime? DueDate { get; set; }
        public CheckStatus? Status { get; set; }
    }

    /// <summary>
    /// Element type of the returned page, produced from each Check by ToPagedList.
    /// </summary>
    public record Response
    {
        public int Id { get; set; }
        public AccountingCheckType CheckType { get; set; }
        public string Title { get; set; } = string.Empty;
        public DateTime IssueDate { get; set; }
        public DateTime DueDate { get; set; }
        public string? Bank { get; set; }
        public string? CheckNumber { get; set; }
        public long Amount { get; set; }
        public int AccountingObjectId { get; set; }
        public string? Comment { get; set; }
        public DateTime CreateDate { get; set; }
        public CheckStatus? Status { get; set; }
        /// <summary>
        /// StatusName and CheckTypeName are computed whenever they are read, from the display names
        /// of Status and CheckType, so no mapping has to fill them.
        /// </summary>
        public string? StatusName => Status.GetDisplayName();
        public string CheckTypeName => CheckType.GetDisplayName();

        public string? Issuer { get; set; }
        public string? PatientName { get; set; }
        public string? SayadCode { get; set; }
        public string? BankBranch { get; set; }
        public string? BankBranchCode { get; set; }
        public string? ReceiverName { get; set; }
        public bool HaveUnderwriting { get; set; } = false;
        public bool HaveGuarantor { get; set; } = false;
    }

    public class EndPoint : BaseEndpoint, IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            app.MapGet("/api/Check",
                    async (IAppManager appManager,
                        IRepository<Check> repo,
                        [AsParameters] Request request) =>
                    {
                        var appId = appManager.GetAppId();
                        // The app filter comes first, so every later filter only narrows the
                        // checks of this app.
                        var checks = repo.QueryAsNoTrackingSplitQuery.Where(x => x.AppId == appId);

                        if (request.From != null)
                        {
                            checks = checks.Where(x => x.CreateDate.Date >= request.From.Value.Date);
                        }

                        if (request.UpTo != null)
                        {
                            checks = checks.Where(x => x.CreateDate.Date <= request.UpTo.Value.Date);
                        }

                        if (request.AccountingObjectId != null)
                        {
                            checks = checks.Where(x => x.AccountingObjectId == request.AccountingObjectId);
                        }

                        if (!string.IsNullOrEmpty(request.ExactCheckNumber))
                        {
                            checks = checks.Where(x => x.CheckNumber == request.ExactCheckNumber);
                        }

                        if (!string.IsNullOrEmpty(request.SimilarCheckNumber))
                        {
                            // Checks with a null CheckNumber are excluded before Contains runs, so
                            // they never match a similar-number search.
                            checks = checks.Where(x =>
                                x.CheckNumber != null && x.CheckNumber.Contains(request.SimilarCheckNumber));
                        }

                        if (request.IssueDate != null)
                        {
                            // IssueDate and DueDate match on the calendar day only, ignoring time
                            // of day.
                            checks = checks.Where(x => x.IssueDate.Date == request.IssueDate.Value.Date);
                        }

                        if (request.DueDate != null)
                        {
                            checks = checks.Where(x => x.DueDate.Date == request.DueDate.Value.Date);
                        }

                        if (request.Status != null)
                        {
                            checks = checks.Where(x => x.Status == request.Status);
                        }

                        // If only one of OrderBy and OrderType is supplied, the results keep the
                        // query's default order.
                        if (request.OrderBy != null && request.OrderType != null)
                        {
                            // AccountDocumentCustomId sorts by AccountingObjectId and
                            // AccountDocumentDate sorts by CreateDate. Any other OrderBy or
                            // OrderType value leaves the query unordered.
                            checks = request.OrderBy switch
                            {
                                GetTransactions.OrderBy.AccountDocumentCustomId => request.OrderType switch
                                {
                                    GetTransactions.OrderType.Ascending => checks.OrderBy(_ =>
                                        _.AccountingObjectId),
                                    GetTransactions.OrderType.Descending => checks
                                        .OrderByDescending(_ => _.AccountingObjectId),
                                    _ => checks
                                },
                                GetTransactions.OrderBy.AccountDocumentDate => request.OrderType switch
                                {
                                    GetTransactions.OrderType.Ascending => checks.OrderBy(_ => _.CreateDate),
                                    GetTransactions.OrderType.Descending => checks
                                        .OrderByDescending(_ => _.CreateDate),
                                    _ => checks
                                },
                                _ => checks
                            };
                        }

                        // The query is first executed here, with paging applied to the filtered
                        // and ordered query.
                        var checksPaged = await checks.ToPagedList<Check, Response>(
                            request.PageNumber,
                            request.PageSize);

                        // Ok comes from BaseEndpoint and wraps the paged result in the response.
                        return Ok(checksPaged);
                    }).RequireAuthorization()
                .WithTags("Checks");
        }
    }
}
