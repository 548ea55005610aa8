using System.Net;
using System.Net.Http.Json;
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Common;
using SyreRel.API.Entities;
using SyreRel.API.Helpers;

namespace SyreRel.API.Tests;

[Collection(ApiCollection.Name)]
public class AccountingObjectTests(ApiFactory factory)
{
    /// <summary>
    /// The fix-up runs from this fixed route. An unauthenticated client gets 401 here, and a client
    /// of any app may run it.
    /// </summary>
    private const string FixRoute = "/api/AccountingObject/FixCustomId/9DB6B97F-F0DF-42E1-A8EE-3990D33D9596";

    /// <summary>
    /// Inserts straight through the context, so the API's own checks and numbering are skipped. The
    /// id is only known after SaveChangesAsync assigns it.
    /// </summary>
    public static Task<int> AccountingObject(ApiFactory factory, int appId, int? customId = null, int documentId = 0) => factory.WithContext(async c =>
    {
        var accountingObject = new AccountingObject { AppId = appId, Name = "o", CustomId = customId, DocumentId = documentId };
        c.Add(accountingObject);
        await c.SaveChangesAsync();
        return accountingObject.Id;
    });

    /// <summary>
    /// A balanced document with the object on the debit line; answers the document id.
    /// </summary>
    private static async Task<int> PostDocument(HttpClient client, int objectId, long amount, int objectSide)
    {
        // 3 - objectSide maps 1 to 2 and 2 to 1, so the second line always takes the other side.
        // With equal amounts the document is balanced whichever side the object is on.
        var document = new
        {
            description = "d",
            transactions = new object[]
            {
                new { amount, subsidiaryAccountId = AccountingHelper.InventorySubId, transactionType = objectSide, accountingObjectId = objectId },
                new { amount, subsidiaryAccountId = AccountingHelper.ConsumedMaterialsCostSubId, transactionType = 3 - objectSide }
            }
        };
        // The API's errors go into the assert message, so a refused document shows why.
        var (status, data, errors, _) = await (await client.PostAsJsonAsync("/api/AccountDocument", document)).Read();
        Assert.True(status == 200, string.Join(",", errors));
        return data.GetProperty("accountDocumentId").GetInt32();
    }

    [Fact]
    public async Task Balance_is_debits_less_credits_and_a_used_object_is_kept()
    {
        var appId = ApiFactory.NewAppId();
        var client = factory.ClientFor(appId);
        var objectId = await AccountingObject(factory, appId);
        // Worked numbers: 500 on the debit side and 120 on the credit side give a balance of 500 -
        // 120 = 380.
        await PostDocument(client, objectId, 500, (int)AccountTransactionType.Debtor);
        await PostDocument(client, objectId, 120, (int)AccountTransactionType.Creditor);

        var (_, data, _, _) = await (await client.GetAsync($"/api/AccountingObject/{objectId}/Balance")).Read();
        Assert.Equal(380, data.GetProperty("balance").GetInt64());
        // The same object id asked for by an unrelated app answers 0, not 380, so the balance is
        // limited to the caller's app.
        var (_, otherData, _, _) = await (await factory.ClientFor(ApiFactory.NewAppId()).GetAsync($"/api/AccountingObject/{objectId}/Balance")).Read();
        Assert.Equal(0, otherData.GetProperty("balance").GetInt64());

        // Once the object has document lines, delete is refused with exactly this one error.
        Assert.Equal(["این حساب در اسناد حسابداری استفاده شده و قابل حذف نمی باشد"], (await (await client.DeleteAsync($"/api/AccountingObject/{objectId}")).Read()).Errors);
    }

    [Fact]
    public async Task Delete_removes_the_object_with_its_subsidiary_links()
    {
        var appId = ApiFactory.NewAppId();
        var objectId = await AccountingObject(factory, appId);
        await factory.WithContext(async c =>
        {
            // The link row is added directly, so a successful delete has to remove it as well.
            c.Add(new AccountingObjectSubsidiaryAccount { AccountingObjectId = objectId, SubsidiaryAccountId = AccountingHelper.InventorySubId });
            return await c.SaveChangesAsync();
        });

        // The foreign app's attempt comes before the owner's delete. Otherwise its not-found
        // answer would prove nothing about app scoping.
        Assert.Equal(["اطلاعات درخواستی یافت نشد"], (await (await factory.ClientFor(ApiFactory.NewAppId()).DeleteAsync($"/api/AccountingObject/{objectId}")).Read()).Errors);
        Assert.Equal(200, (await (await factory.ClientFor(appId).DeleteAsync($"/api/AccountingObject/{objectId}")).Read()).Status);
        Assert.False(await factory.WithContext(c => c.Set<AccountingObjectSubsidiaryAccount>().AnyAsync(x => x.AccountingObjectId == objectId)));
        Assert.False(await factory.WithContext(c => c.AccountingObjects.AnyAsync(x => x.Id == objectId)));
    }

    [Fact]
    public async Task Fix_up_gives_each_duplicate_group_of_an_app_its_own_next_number()
    {
        var appId = ApiFactory.NewAppId();
        var otherAppId = ApiFactory.NewAppId();
        var (document, otherDocument) = await factory.WithContext(async c =>
        {
            // One document per app; the document's app decides which numbering group an object
            // falls in.
            var (d, o) = (new AccountDocument { AppId = appId }, new AccountDocument { AppId = otherAppId });
            c.AddRange(d, o);
            await c.SaveChangesAsync();
            return (d.Id, o.Id);
        });
        // Objects sharing a number belong to two apps, as the unique index allows; their documents' app makes the group.
        (int AppId, int Number, int DocumentId)[] rows =
        [
            (appId, 5, document), (ApiFactory.NewAppId(), 5, document), (appId, 3, document), (ApiFactory.NewAppId(), 3, document),
            (appId, 1, document), (otherAppId, 2, otherDocument), (ApiFactory.NewAppId(), 2, otherDocument)
        ];
        // ids follows the order of rows, so n[i] below is the number of rows[i].
        var ids = new List<int>();
        foreach (var row in rows)
        {
            var id = await AccountingObject(factory, row.AppId, row.Number, row.DocumentId);
            ids.Add(id);
            await factory.WithContext(async c =>
            {
                // Each object gets exactly one transaction carrying the same number, so the fix-up
                // must rewrite both. The single transaction also keeps the dictionaries below free
                // of duplicate keys.
                c.Add(new AccountTransaction { AccountDocumentId = row.DocumentId, SubsidiaryAccountId = AccountingHelper.InventorySubId, AccountingObjectId = id, CustomId = row.Number, Amount = 10 });
                return await c.SaveChangesAsync();
            });
        }

        Assert.Equal(HttpStatusCode.Unauthorized, (await factory.CreateClient().GetAsync(FixRoute)).StatusCode);
        // A client of an unrelated app still gets success, so the fix-up does not depend on the
        // caller's app.
        Assert.True((await factory.ClientFor(ApiFactory.NewAppId()).GetAsync(FixRoute)).IsSuccessStatusCode);

        var objectNumbers = await factory.WithContext(c => c.AccountingObjects.Where(x => ids.Contains(x.Id)).ToDictionaryAsync(x => x.Id, x => x.CustomId));
        var transactionNumbers = await factory.WithContext(c => c.AccountTransactions.Where(x => ids.Contains(x.AccountingObjectId!.Value)).ToDictionaryAsync(x => x.AccountingObjectId!.Value, x => x.CustomId));
        // Every transaction must end up with its object's new number.
        Assert.Equal(objectNumbers.OrderBy(x => x.Key), transactionNumbers.OrderBy(x => x.Key));
        var n = ids.Select(id => objectNumbers[id]).ToArray();
        Assert.Equal(n[0], n[1]);
        Assert.Equal(n[2], n[3]);
        // Worked numbers for the first document's group: existing numbers are 5, 3 and 1, so the
        // maximum is 5. The two duplicated numbers become 6 and 7, in either order, and each pair
        // shares its new number.
        Assert.Equal([6, 7], new[] { n[0], n[2] }.Order());
        // A number used only once keeps its value.
        Assert.Equal(1, n[4]);
        // The other document's group holds 2 twice. Its maximum is 2, so both objects move to 3.
        Assert.Equal([3, 3], n[5..]);
    }

    [Fact]
    public async Task Fix_up_changes_nothing_without_duplicates()
    {
        var appId = ApiFactory.NewAppId();
        var client = factory.ClientFor(appId);
        var objectId = await AccountingObject(factory, appId, 7);
        var documentId = await PostDocument(client, objectId, 10, 1);
        // Points the object at its document and gives its transaction the object's number 7, so
        // nothing differs between object and transaction before the fix-up runs.
        await factory.WithContext(c => c.AccountingObjects.Where(x => x.Id == objectId).ExecuteUpdateAsync(s => s.SetProperty(x => x.DocumentId, documentId)));
        await factory.WithContext(c => c.AccountTransactions.Where(x => x.AccountingObjectId == objectId).ExecuteUpdateAsync(s => s.SetProperty(x => x.CustomId, 7)));

        Assert.True((await client.GetAsync(FixRoute)).IsSuccessStatusCode);

        Assert.Equal([7], await factory.WithContext(c => c.AccountTransactions.Where(x => x.AccountingObjectId == objectId).Select(x => x.CustomId).ToListAsync()));
        Assert.Equal(7, await factory.WithContext(c => c.AccountingObjects.Where(x => x.Id == objectId).Select(x => x.CustomId).SingleAsync()));
    }
}
