/*
 * Returns the balance of one accounting object within the caller's app, computed as the sum of its
 * debtor transaction amounts minus the sum of its creditor transaction amounts. The route id
 * chooses the object, and the app id comes from the app manager.
 */
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Abstractions;
using SyreRel.API.Common;
using SyreRel.API.Data.Repository;
using SyreRel.API.Entities;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Features.AccountingObjects;

public static class GetAccountingObjectBalance
{
    public record Response(long Balance);

    public class EndPoint : BaseEndpoint, IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            app.MapGet("/api/AccountingObject/{id}/Balance",
                    async (IRepository<AccountTransaction> repo, IAppManager appManager, int id) =>
                    {
                        var appId = appManager.GetAppId();
                        // Filtering through the transaction's document by app means an object that
                        // belongs to another app matches no rows, and its sums come out as zero.
                        var baseQuery = repo.QueryAsNoTracking
                            .Where(x =>
                                x.AccountDocument.AppId == appId &&
                                x.AccountingObjectId == id);

                        // The shared base query is run twice, once for each transaction type, so
                        // the two totals come from separate database queries.
                        var debtorTransactions = await baseQuery.Where(x => x.TransactionType == AccountTransactionType.Debtor)
                            .SumAsync(x => x.Amount);
                        var creditorTransactions = await baseQuery.Where(x => x.TransactionType == AccountTransactionType.Creditor)
                            .SumAsync(x => x.Amount);
                        // With debtor amounts of 500 and creditor amounts of 200, the balance is
                        // 300. When credits are larger, the result is negative.
                        var balance = debtorTransactions - creditorTransactions;

                        return Ok(new Response(balance));
                    }).RequireAuthorization()
                .WithTags("Accounting Objects");
        }
    }
}
