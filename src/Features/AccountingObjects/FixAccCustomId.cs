/*
 * Finds every pair of CustomId and AppId that more than one accounting object shares (the app
 * comes from the object's account document). Each such pair then gets a new number above that
 * app's current highest CustomId. Every object holding the pair gets that new number, and so do
 * the account transactions, tracking rows and checks that point at those objects. All edits run
 * inside one database transaction: changes are saved batch by batch as the loops go, but they are
 * committed only after every group is done. Any exception rolls all of it back and rethrows.
 */
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Abstractions;
using SyreRel.API.Data;
using SyreRel.API.Entities;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Features.AccountingObjects;

public static class FixAccCustomId
{
    public class EndPoint : BaseEndpoint, IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app)
        {
            app.MapGet("/api/AccountingObject/FixCustomId/9DB6B97F-F0DF-42E1-A8EE-3990D33D9596",
                    async (ApplicationDbContext context, ICustomIdService customIdService) =>
                    {
                        // Objects are grouped by the pair of their CustomId and their document's
                        // AppId, and only the keys seen more than once are kept. For example, two
                        // objects with CustomId 5 in app 3 give the single key {5, 3}.
                        var duplicates = await (from x in context.AccountingObjects
                                join y in context.AccountDocuments on x.DocumentId equals y.Id
                                group new { x.CustomId, y.AppId } by new { x.CustomId, y.AppId }
                                into g
                                where g.Count() > 1
                                select g.Key).ToListAsync();

                        // Gathering the duplicate keys per app lets the highest CustomId be read
                        // once for each app rather than once for each key.
                        var appGroups = duplicates.GroupBy(x => x.AppId).ToList();

                        await using var transaction = await context.Database.BeginTransactionAsync();
                        try
                        {
                            foreach (var appGroup in appGroups)
                            {
                                var appId = appGroup.Key;
                                // This maximum covers all objects in the app, not only the
                                // duplicates, and it is read once; later values come from
                                // incrementing it in memory. If the maximum is 40 and the app has
                                // two duplicate keys, they get 41 and 42.
                                var maxId = await (from x in context.AccountingObjects
                                    join y in context.AccountDocuments on x.DocumentId equals y.Id
                                    where y.AppId == appId
                                    select x.CustomId).MaxAsync();

                                foreach (var accObjects in appGroup)
                                {
                                    // This collects the id of every object that holds this
                                    // CustomId in this app, so all of them receive the same new
                                    // number below.
                                    var ids = (from x in context.AccountingObjects
                                        join y in context.AccountDocuments on x.DocumentId equals y.Id
                                        where y.AppId == accObjects.AppId && x.CustomId == accObjects.CustomId
                                        select x.Id).ToList();

                                    // The pre-increment makes the first value handed out one above
                                    // the stored maximum.
                                    var customId = ++maxId;
                                    await customIdService.SetAccountingObjectCustomId(ids, customId);
                                    foreach (var id in ids)
                                    {
                                        // Each transaction linked to the object takes the new
                                        // CustomId, so transactions stay in step with their
                                        // object.
                                        var transactions = context.AccountTransactions.Where(x =>
                                            x.AccountingObjectId == id);
                                        foreach (var accountTransaction in transactions)
                                        {
                                            accountTransaction.CustomId = customId;
                                            context.AccountTransactions.Update(accountTransaction);
                                        }

                                        // This save writes the transaction changes before the next
                                        // set of rows is queried; they remain uncommitted until
                                        // the commit below.
                                        await context.SaveChangesAsync();

                                        var trackings = context.AccountTransactionsTracking.Where(x =>
                                            x.AccountTransactionObjectId == id);
                                        foreach (var tracking in trackings)
                                        {
                                            tracking.CustomObjectId = customId;
                                            context.AccountTransactionsTracking.Update(tracking);
                                        }

                                        await context.SaveChangesAsync();

                                        // Checks are matched here on the destination side and just
                                        // below on the original side, and each side gets its own
                                        // custom field.
                                        var checks = context.Checks.Where(x => x.DestinatioObjectId == id);
                                        foreach (var check in checks)
                                        {
                                            check.CustomDestinatioObjectId = customId;
                                            context.Checks.Update(check);
                                        }

                                        await context.SaveChangesAsync();

                                        var checksReceive = context.Checks.Where(x => x.OriginalObjectId == id);
                                        foreach (var check in checksReceive)
                                        {
                                            check.CustomOriginalObjectId = customId;
                                            context.Checks.Update(check);
                                        }

                                        await context.SaveChangesAsync();
                                    }
                                }
                            }

                            // Reaching the commit means every app group and every related row was
                            // processed without an exception.
                            await transaction.CommitAsync();
                        }
                        catch (Exception)
                        {
                            // The rollback discards every batch saved so far, so a failure leaves
                            // no partial renumbering behind.
                            await transaction.RollbackAsync();
                            throw;
                        }

                        return Results.Ok();
                    })
                .RequireAuthorization()
                .WithTags("Accounting Objects");
        }
    }
}
