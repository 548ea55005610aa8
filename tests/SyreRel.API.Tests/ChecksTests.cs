/*
 * Covers the Check endpoints over HTTP for one app id: create, list with filters, sorting and
 * paging, update, delete and the status list. Check builds a request body with an overridable
 * number, status, title and issue date. Create posts that body and returns the new id, and Ids
 * reduces a list response to its ids in order. Accounting objects come from the
 * AccountingObjectTests.AccountingObject helper, seeded under the test's own app id, or under
 * another one for the cross-app case.
 */
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Entities;

namespace SyreRel.API.Tests;

[Collection(ApiCollection.Name)]
public class ChecksTests(ApiFactory factory)
{
    /// <summary>
    /// Defaults: number 1001, status 1, title rent, issue date 2025-01-10, due date 2025-02-10,
    /// amount 900 and checkType 1.
    /// </summary>
    private static object Check(int objectId, string number = "1001", int? status = 1, string title = "rent", string issue = "2025-01-10") =>
        new { title, checkType = 1, issueDate = issue, dueDate = "2025-02-10", checkNumber = number, amount = 900, accountingObjectId = objectId, status };

    private static async Task<int> Create(HttpClient client, object check)
    {
        var (status, data, errors, _) = await (await client.PostAsJsonAsync("/api/Check", check)).Read();
        // The joined error texts become the failure message, so a refused create shows why it
        // failed.
        Assert.True(status == 200, string.Join(",", errors));
        return data.GetProperty("id").GetInt32();
    }

    private static async Task<int[]> Ids(HttpClient client, string query)
    {
        var (_, data, _, _) = await (await client.GetAsync("/api/Check?" + query)).Read();
        return data.GetProperty("list").EnumerateArray().Select(x => x.GetProperty("id").GetInt32()).ToArray();
    }

    [Fact]
    public async Task Checks_are_created_listed_updated_and_deleted()
    {
        var appId = ApiFactory.NewAppId();
        var client = factory.ClientFor(appId);
        var objectId = await AccountingObjectTests.AccountingObject(factory, appId);

        var id = await Create(client, Check(objectId));
        var (_, page, _, _) = await (await client.GetAsync("/api/Check")).Read();
        var listed = Assert.Single(page.GetProperty("list").EnumerateArray());
        // The list answers a statusName for status 1 alongside the title.
        Assert.Equal(("rent", "در جریان"), (listed.GetProperty("title").GetString(), listed.GetProperty("statusName").GetString()));

        // The update body has no checkNumber. It changes the amount to 950 and the status to 2,
        // and success is confirmed through the stored Amount.
        var update = new { id, title = "rent 2", checkType = 1, issueDate = "2025-01-10", dueDate = "2025-02-10", amount = 950, accountingObjectId = objectId, status = 2 };
        var (status, _, _, message) = await (await client.PutAsJsonAsync($"/api/Check/{id}", update)).Read();
        Assert.Equal((200, "اطلاعات با موفقیت ویرایش گردید"), (status, message));
        Assert.Equal(950, await factory.WithContext(c => c.Checks.Where(x => x.Id == id).Select(x => x.Amount).SingleAsync()));
        // A route id one above the body id is refused.
        Assert.Equal(["کد ارسال شده صحیح نمی باشد"], (await (await client.PutAsJsonAsync($"/api/Check/{id + 1}", update)).Read()).Errors);

        Assert.Equal(200, (await (await client.DeleteAsync($"/api/Check/{id}")).Read()).Status);
        Assert.False(await factory.WithContext(c => c.Checks.AnyAsync(x => x.Id == id)));
    }

    [Fact]
    public async Task Create_refuses_a_blank_title_a_bad_status_and_another_apps_object()
    {
        var appId = ApiFactory.NewAppId();
        var client = factory.ClientFor(appId);
        var objectId = await AccountingObjectTests.AccountingObject(factory, appId);
        var othersObject = await AccountingObjectTests.AccountingObject(factory, ApiFactory.NewAppId());

        // Contains instead of Equal, so other errors may appear beside the title error.
        Assert.Contains("وارد کردن عنوان الزامی می باشد", (await (await client.PostAsJsonAsync("/api/Check", Check(objectId, title: ""))).Read()).Errors);
        // Status 3 is neither of the two statuses listed in the last test, and it fails with 400.
        Assert.Equal(400, (await (await client.PostAsJsonAsync("/api/Check", Check(objectId, status: 3))).Read()).Status);
        // An object seeded under another app id gives the accounting-object error.
        Assert.Equal(["کد حساب تفضیل صحیح نمی باشد"], (await (await client.PostAsJsonAsync("/api/Check", Check(othersObject))).Read()).Errors);
    }

    [Fact]
    public async Task List_filters_sorts_and_pages()
    {
        var appId = ApiFactory.NewAppId();
        var client = factory.ClientFor(appId);
        var objectId = await AccountingObjectTests.AccountingObject(factory, appId);
        var otherObjectId = await AccountingObjectTests.AccountingObject(factory, appId);
        // first and second are on one object and third is on another. Their numbers are 1001, 2002
        // and 3001, their statuses are 1, 2 and 1, and their issue dates fall on successive days.
        var first = await Create(client, Check(objectId, "1001", 1, issue: "2025-01-10"));
        var second = await Create(client, Check(objectId, "2002", 2, issue: "2025-01-11"));
        var third = await Create(client, Check(otherObjectId, "3001", 1, issue: "2025-01-12"));
        // Backdates first's CreateDate in the database to 2025-01-01 15:00, so the upTo and from
        // filters, which go by this date and not by issue date, separate first from the two checks
        // created at run time. upTo=2025-01-01 still returns first at 15:00, so that bound covers
        // the whole day.
        await factory.WithContext(c => c.Checks.Where(x => x.Id == first).ExecuteUpdateAsync(s => s.SetProperty(x => x.CreateDate, new DateTime(2025, 1, 1, 15, 0, 0))));

        // Order() is applied where the query sets no sort, so these assertions compare sets.
        Assert.Equal([first, second], (await Ids(client, $"accountingObjectId={objectId}")).Order());
        Assert.Equal([second], await Ids(client, "exactCheckNumber=2002"));
        // similarCheckNumber is a substring match: 01 hits 1001 and 3001 but not 2002.
        Assert.Equal([first, third], (await Ids(client, "similarCheckNumber=01")).Order());
        Assert.Equal([second], await Ids(client, "status=2"));
        Assert.Equal([second], await Ids(client, "issueDate=2025-01-11"));
        Assert.Equal([first], await Ids(client, "upTo=2025-01-01"));
        Assert.Equal([second, third], (await Ids(client, "from=2025-01-02")).Order());
        // orderBy=2 gives ascending order with orderType 1 and descending with 2. The three checks
        // rise together in id, number and issue date, and page 2 of size 1 of the ascending order
        // is second.
        Assert.Equal([first, second, third], await Ids(client, "orderBy=2&orderType=1"));
        Assert.Equal([third, second, first], await Ids(client, "orderBy=2&orderType=2"));
        Assert.Equal([second], await Ids(client, "orderBy=2&orderType=1&pageNumber=2&pageSize=1"));
    }

    [Fact]
    public async Task A_check_used_by_a_document_is_kept_and_statuses_are_listed()
    {
        var appId = ApiFactory.NewAppId();
        var client = factory.ClientFor(appId);
        var id = await Create(client, Check(await AccountingObjectTests.AccountingObject(factory, appId)));
        await factory.WithContext(async c =>
        {
            // Links the check to a document directly through the context, with no transactions,
            // which is enough for the delete below to refuse it.
            c.Add(new AccountDocument { AppId = appId, Checks = [new AccountDocumentCheck { CheckId = id }] });
            return await c.SaveChangesAsync();
        });

        // The delete is refused while that link exists, and the status list answers its two titles
        // in order.
        Assert.Equal(["این چک در اسناد حسابداری استفاده شده و قابل حذف نمی باشد"], (await (await client.DeleteAsync($"/api/Check/{id}")).Read()).Errors);
        var (_, statuses, _, _) = await (await client.GetAsync("/api/Check/status")).Read();
        Assert.Equal(["در جریان", "وصول شده"], statuses.EnumerateArray().Select(x => x.GetProperty("title").GetString()));
    }
}
