/*
 * Drives the chart of accounts endpoints (groups, general accounts, subsidiary accounts and ledger
 * links) over HTTP for one app id at a time. Chart seeds a group, a general account under it and a
 * subsidiary account under that directly in the database. PostDocument posts a balanced document
 * against a subsidiary so the account counts as used. The tests pair used and unused charts to
 * check three rules: deletes of used accounts are refused, deletes of unused ones also remove the
 * accounts beneath them, and clients signed in for another app are refused with the ownership
 * errors.
 */
using System.Net.Http.Json;
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Common;
using SyreRel.API.Entities;
using SyreRel.API.Helpers;

namespace SyreRel.API.Tests;

[Collection(ApiCollection.Name)]
public class ChartOfAccountsTests(ApiFactory factory)
{
    /// <summary>
    /// Expected error texts, compared exactly against the errors array and reused across several
    /// endpoints.
    /// </summary>
    private const string NotOwnedEdit = "تنها حساب هایی که توسط این مرکز ایجاد شده اند قابل ویرایش می باشند";
    private const string NotOwnedDelete = "تنها حساب هایی که توسط این مرکز ایجاد شده اند قابل حذف می باشند";
    private const string UsedInDocuments = "اطلاعات این حساب در اسناد حسابداری استفاده شده و قابل حذف نمی باشد";

    /// <summary>
    /// The app's own group, general account and subsidiary account, put in through the context.
    /// </summary>
    private Task<(int GroupId, int GeneralId, int SubId)> Chart(int appId) => factory.WithContext(async c =>
    {
        // The three entities are linked by navigation properties, so one SaveChangesAsync inserts
        // them parent first, and their ids are read back afterwards. Each call builds a separate
        // tree, so two calls under one app give two independent charts, each with GeneralNumber
        // 1190.
        var group = new GeneralAccountGroup { AppId = appId, Title = "g", AccountType = GeneralAccountGroupType.BalanceSheet };
        var general = new GeneralAccount { AppId = appId, Title = "ga", GeneralNumber = 1190, Group = group };
        var sub = new SubsidiaryAccount { AppId = appId, Title = "sa", AccountType = AccountType.Debtor, GeneralAccount = general };
        c.AddRange(group, general, sub);
        await c.SaveChangesAsync();
        return (group.Id, general.Id, sub.Id);
    });

    /// <summary>
    /// A balanced document with a line on the subsidiary account.
    /// </summary>
    private static async Task PostDocument(HttpClient client, int subId, long debit = 500)
    {
        // Two lines of equal amount, 500 by default: type 1 on the given subsidiary and type 2 on
        // the inventory subsidiary from AccountingHelper, so the document balances.
        var document = new
        {
            description = "d",
            transactions = new object[]
            {
                new { amount = debit, subsidiaryAccountId = subId, transactionType = 1 },
                new { amount = debit, subsidiaryAccountId = AccountingHelper.InventorySubId, transactionType = 2 }
            }
        };
        // Asserting success here means a test that relies on an account being used fails at this
        // point, not later at the delete.
        Assert.Equal(200, (await (await client.PostAsJsonAsync("/api/AccountDocument", document)).Read()).Status);
    }

    [Fact]
    public async Task Groups_are_created_updated_listed_and_deleted()
    {
        var client = factory.ClientFor(ApiFactory.NewAppId());

        // accountType 1 is accepted, while 0 is refused with 400.
        var (status, data, _, _) = await (await client.PostAsJsonAsync("/api/generalAccountGroup", new { title = "assets", accountType = 1 })).Read();
        Assert.Equal(200, status);
        var id = data.GetProperty("id").GetInt32();
        Assert.Equal(400, (await (await client.PostAsJsonAsync("/api/generalAccountGroup", new { title = "bad", accountType = 0 })).Read()).Status);

        // The update repeats the id in the body alongside the route.
        var (_, _, _, message) = await (await client.PutAsJsonAsync($"/api/generalAccountGroup/{id}", new { id, title = "edited", accountType = 2 })).Read();
        Assert.Equal("اطلاعات با موفقیت ویرایش گردید", message);
        Assert.Equal("edited", await factory.WithContext(c => c.GeneralAccountGroups.Where(x => x.Id == id).Select(x => x.Title).SingleAsync()));

        // The group type list answers three titles in a fixed order.
        var (_, types, _, _) = await (await client.GetAsync("/api/generalAccountGroup/Type")).Read();
        Assert.Equal(["ترازنامه ای", "سود و زیانی", "انتظامی"], types.EnumerateArray().Select(x => x.GetProperty("title").GetString()));

        Assert.Equal(200, (await (await client.DeleteAsync($"/api/generalAccountGroup/{id}")).Read()).Status);
        Assert.False(await factory.WithContext(c => c.GeneralAccountGroups.AnyAsync(x => x.Id == id)));
    }

    [Fact]
    public async Task Group_delete_takes_its_accounts_unless_used_and_refuses_other_apps()
    {
        var appId = ApiFactory.NewAppId();
        var client = factory.ClientFor(appId);
        // Two charts for the same app: the first gets a document line and becomes used, while the
        // second stays unused.
        var used = await Chart(appId);
        var unused = await Chart(appId);
        await PostDocument(client, used.SubId);
        var other = factory.ClientFor(ApiFactory.NewAppId());

        // Another app's client is refused both editing and deleting the unused group, even though
        // the owner could delete it.
        Assert.Equal([NotOwnedEdit], (await (await other.PutAsJsonAsync($"/api/generalAccountGroup/{unused.GroupId}", new { id = unused.GroupId, title = "x", accountType = 1 })).Read()).Errors);
        Assert.Equal([NotOwnedDelete], (await (await other.DeleteAsync($"/api/generalAccountGroup/{unused.GroupId}")).Read()).Errors);
        // Deleting the used group is refused because its subsidiary carries a transaction.
        Assert.Equal([UsedInDocuments], (await (await client.DeleteAsync($"/api/generalAccountGroup/{used.GroupId}")).Read()).Errors);

        // Deleting the unused group also removes its general and subsidiary accounts.
        Assert.Equal(200, (await (await client.DeleteAsync($"/api/generalAccountGroup/{unused.GroupId}")).Read()).Status);
        Assert.False(await factory.WithContext(c => c.GeneralAccounts.AnyAsync(x => x.Id == unused.GeneralId)));
        Assert.False(await factory.WithContext(c => c.SubsidiaryAccounts.AnyAsync(x => x.Id == unused.SubId)));
    }

    [Fact]
    public async Task General_accounts_are_updated_and_deleted_by_their_own_app()
    {
        var appId = ApiFactory.NewAppId();
        var client = factory.ClientFor(appId);
        var (groupId, generalId, subId) = await Chart(appId);
        // Builds the update body. It changes generalNumber to 1191, and the group id can be
        // pointed at another group.
        object Update(int id, int? group, string title = "edited") => new { id, title, accountType = 1, generalNumber = 1191, groupId = group };

        var (status, _, _, message) = await (await client.PutAsJsonAsync($"/api/generalAccount/{generalId}", Update(generalId, groupId))).Read();
        Assert.Equal((200, "اطلاعات با موفقیت ویرایش گردید"), (status, message));
        Assert.Equal("edited", await factory.WithContext(c => c.GeneralAccounts.Where(x => x.Id == generalId).Select(x => x.Title).SingleAsync()));

        // A group seeded under a fresh app is refused as the target group, with the group-code
        // error.
        var foreignGroupId = (await Chart(ApiFactory.NewAppId())).GroupId;
        Assert.Equal(["کد گروه صحیح نمی باشد"], (await (await client.PutAsJsonAsync($"/api/generalAccount/{generalId}", Update(generalId, foreignGroupId))).Read()).Errors);
        // The route id is one higher than the body id, and the mismatch is refused.
        Assert.Equal(["کد ارسال شده صحیح نمی باشد"], (await (await client.PutAsJsonAsync($"/api/generalAccount/{generalId + 1}", Update(generalId, groupId))).Read()).Errors);
        // An empty title fails with the title-required error.
        Assert.Equal(["وارد کردن عنوان الزامی می باشد"], (await (await client.PutAsJsonAsync($"/api/generalAccount/{generalId}", Update(generalId, groupId, ""))).Read()).Errors);
        var other = factory.ClientFor(ApiFactory.NewAppId());
        // A client of another app is refused the edit even with an otherwise valid body.
        Assert.Equal([NotOwnedEdit], (await (await other.PutAsJsonAsync($"/api/generalAccount/{generalId}", Update(generalId, groupId))).Read()).Errors);

        // Once its subsidiary has a document line, the general account cannot be deleted. The
        // general account of a fresh, unused chart deletes and takes its subsidiary with it.
        await PostDocument(client, subId);
        Assert.Equal([UsedInDocuments], (await (await client.DeleteAsync($"/api/generalAccount/{generalId}")).Read()).Errors);
        var unused = await Chart(appId);
        Assert.Equal(200, (await (await client.DeleteAsync($"/api/generalAccount/{unused.GeneralId}")).Read()).Status);
        Assert.False(await factory.WithContext(c => c.SubsidiaryAccounts.AnyAsync(x => x.Id == unused.SubId)));
    }

    [Fact]
    public async Task Subsidiary_accounts_are_created_listed_updated_and_deleted()
    {
        var appId = ApiFactory.NewAppId();
        var client = factory.ClientFor(appId);
        var (_, generalId, _) = await Chart(appId);
        // Builds the subsidiary body with subNumber 3 and followUp set in properties. The type
        // defaults to 1, and a null type or an unknown general account are the failing cases.
        object Account(int general, int? type = 1, int id = 0) => new { id, title = "cash", accountType = type, subNumber = 3, generalAccountId = general, properties = new { followUp = true } };

        var (status, data, _, _) = await (await client.PostAsJsonAsync("/api/subsidiaryAccount", Account(generalId))).Read();
        Assert.Equal(200, status);
        var id = data.GetProperty("id").GetInt32();
        // 987654 names no seeded general account, so the general-account error comes back.
        Assert.Equal(["کد حساب کل صحیح نمی باشد"], (await (await client.PostAsJsonAsync("/api/subsidiaryAccount", Account(987654))).Read()).Errors);
        // A null accountType fails with 400.
        Assert.Equal(400, (await (await client.PostAsJsonAsync("/api/subsidiaryAccount", Account(generalId, null))).Read()).Status);

        var (_, list, _, _) = await (await client.GetAsync("/api/subsidiaryAccount")).Read();
        // The new account must be listed exactly once, with its properties round-tripped so that
        // followUp is still true.
        var listed = Assert.Single(list.EnumerateArray(), x => x.GetProperty("id").GetInt32() == id);
        Assert.True(listed.GetProperty("properties").GetProperty("followUp").GetBoolean());

        (status, data, _, _) = await (await client.PutAsJsonAsync($"/api/subsidiaryAccount/{id}", Account(generalId, 2, id))).Read();
        // Changing the type to 2 keeps the same id.
        Assert.Equal((200, id), (status, data.GetProperty("id").GetInt32()));
        var other = factory.ClientFor(ApiFactory.NewAppId());
        Assert.Equal([NotOwnedEdit], (await (await other.PutAsJsonAsync($"/api/subsidiaryAccount/{id}", Account(generalId, 2, id))).Read()).Errors);

        // Once it is on a document line, this subsidiary can no longer be deleted; a second
        // subsidiary, created fresh, still can.
        await PostDocument(client, id);
        Assert.Equal([UsedInDocuments], (await (await client.DeleteAsync($"/api/subsidiaryAccount/{id}")).Read()).Errors);
        (_, data, _, _) = await (await client.PostAsJsonAsync("/api/subsidiaryAccount", Account(generalId))).Read();
        Assert.Equal(200, (await (await client.DeleteAsync($"/api/subsidiaryAccount/{data.GetProperty("id").GetInt32()}")).Read()).Status);
    }

    [Fact]
    public async Task Ledger_links_replace_earlier_ones_and_stay_with_their_app()
    {
        var appId = ApiFactory.NewAppId();
        var client = factory.ClientFor(appId);
        var first = await Chart(appId);
        var second = await Chart(appId);

        // The first link's response is not checked. Posting a second link for the same subsidiary
        // replaces the first, so exactly one row remains, and it points to the second general
        // account.
        await client.PostAsJsonAsync("/api/SubsidiaryAccountLedger", new { subsidiaryAccountId = first.SubId, generalAccountId = first.GeneralId });
        var (status, _, _, _) = await (await client.PostAsJsonAsync("/api/SubsidiaryAccountLedger", new { subsidiaryAccountId = first.SubId, generalAccountId = second.GeneralId })).Read();
        Assert.Equal(200, status);
        var link = await factory.WithContext(c => c.SubsidiaryAccountLedgers.SingleAsync(x => x.SubsidiaryAccountId == first.SubId));
        Assert.Equal(second.GeneralId, link.GeneralAccountId);

        // An unknown subsidiary and an unknown general account give different errors, and the
        // second error includes the sent id in its text.
        Assert.Equal(["کد معین صحیح نمی باشد"], (await (await client.PostAsJsonAsync("/api/SubsidiaryAccountLedger", new { subsidiaryAccountId = 987654, generalAccountId = first.GeneralId })).Read()).Errors);
        Assert.Equal(["کد 987654 در حساب های کل صحیح نمی باشد"], (await (await client.PostAsJsonAsync("/api/SubsidiaryAccountLedger", new { subsidiaryAccountId = first.SubId, generalAccountId = 987654 })).Read()).Errors);

        var other = factory.ClientFor(ApiFactory.NewAppId());
        // The other app gets not-found for the link id, and then the owner's delete removes the
        // row.
        Assert.Equal(["اطلاعات درخواستی یافت نشد"], (await (await other.DeleteAsync($"/api/SubsidiaryAccountLedger/{link.Id}")).Read()).Errors);
        Assert.Equal(200, (await (await client.DeleteAsync($"/api/SubsidiaryAccountLedger/{link.Id}")).Read()).Status);
        Assert.False(await factory.WithContext(c => c.SubsidiaryAccountLedgers.AnyAsync(x => x.Id == link.Id)));
    }

    [Fact]
    public async Task Balance_follows_the_accounts_nature()
    {
        var appId = ApiFactory.NewAppId();
        var client = factory.ClientFor(appId);
        var (_, _, subId) = await Chart(appId);
        // Debit 500, then credit 200, on the subsidiary, each balanced against inventory.
        await PostDocument(client, subId, 500);
        await client.PostAsJsonAsync("/api/AccountDocument", new
        {
            description = "c",
            transactions = new object[]
            {
                new { amount = 200, subsidiaryAccountId = subId, transactionType = 2 },
                new { amount = 200, subsidiaryAccountId = AccountingHelper.InventorySubId, transactionType = 1 }
            }
        });

        var account = await factory.WithContext(c => c.SubsidiaryAccounts.Include(x => x.Transactions).SingleAsync(x => x.Id == subId));
        // GetBalance works from the loaded Transactions, so the Include above is needed. For a
        // debtor account the result is 500 - 200 = 300. Setting AccountType to Creditor in memory,
        // without saving, flips the sign to -300.
        Assert.Equal(300, account.GetBalance());
        account.AccountType = AccountType.Creditor;
        Assert.Equal(-300, account.GetBalance());
    }
}
