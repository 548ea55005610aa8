/*
 * Tests the FinancialYear endpoints over HTTP: create, list, update by route id, delete, range
 * checks, keeping a single active year, and isolation between apps. Year builds a request body
 * with yyyy-MM-dd date strings, and isActive stays false unless asked. Each test signs in under a
 * fresh app id, so its list starts without other tests' years.
 */
using System.Net.Http.Json;

namespace SyreRel.API.Tests;

[Collection(ApiCollection.Name)]
public class FinancialYearTests(ApiFactory factory)
{
    private static object Year(string title, string start, string end, bool active = false) =>
        new { title, startDate = start, endDate = end, isActive = active };

    [Fact]
    public async Task Create_list_update_and_delete_a_year()
    {
        var client = factory.ClientFor(ApiFactory.NewAppId());

        // The created year's id comes back in data, and this app's list holds only that year.
        var (status, created, _, _) = await (await client.PostAsJsonAsync("/api/FinancialYear", Year("1403", "2024-03-20", "2025-03-20"))).Read();
        Assert.Equal(200, status);
        var id = created.GetProperty("id").GetInt32();

        var (_, list, _, _) = await (await client.GetAsync("/api/FinancialYear")).Read();
        Assert.Equal("1403", Assert.Single(list.EnumerateArray()).GetProperty("title").GetString());

        // The route names the year; a body without its id still updates it.
        var update = new { title = "1403 edited", startDate = "2024-03-20", endDate = "2025-03-20" };
        var (_, _, _, message) = await (await client.PutAsJsonAsync($"/api/FinancialYear/{id}", update)).Read();
        Assert.Equal("اطلاعات با موفقیت ویرایش گردید", message);

        (_, _, _, message) = await (await client.DeleteAsync($"/api/FinancialYear/{id}")).Read();
        // Delete answers its success message, and the list is empty afterwards.
        Assert.Equal("اطلاعات با موفقیت حذف گردید", message);
        (_, list, _, _) = await (await client.GetAsync("/api/FinancialYear")).Read();
        Assert.Empty(list.EnumerateArray());
    }

    [Fact]
    public async Task Overlapping_and_reversed_ranges_are_refused()
    {
        var client = factory.ClientFor(ApiFactory.NewAppId());
        await client.PostAsJsonAsync("/api/FinancialYear", Year("a", "2024-01-01", "2024-12-31"));

        // b starts on 2024-12-31, the last day of a, so two ranges that share one boundary day
        // count as overlapping and are refused with 400.
        var (status, _, errors, _) = await (await client.PostAsJsonAsync("/api/FinancialYear", Year("b", "2024-12-31", "2025-06-01"))).Read();
        Assert.Equal(400, status);
        Assert.Equal(["بازه این دوره مالی با یکی از بازه های موجود در سیستم تداخل دارد"], errors);

        (status, _, errors, _) = await (await client.PostAsJsonAsync("/api/FinancialYear", Year("c", "2026-01-01", "2025-01-01"))).Read();
        // c ends a year before it starts and gets the end-before-start error instead.
        Assert.Equal(400, status);
        Assert.Equal(["تاریخ پایان نمی تواند. قبل از تاریخ شروع باشد"], errors);
    }

    [Fact]
    public async Task Activating_a_year_leaves_the_others_inactive()
    {
        var client = factory.ClientFor(ApiFactory.NewAppId());
        // Both years are created active, yet afterwards exactly one listed year is active: the
        // second.
        var (_, first, _, _) = await (await client.PostAsJsonAsync("/api/FinancialYear", Year("a", "2020-01-01", "2020-12-31", true))).Read();
        var (_, second, _, _) = await (await client.PostAsJsonAsync("/api/FinancialYear", Year("b", "2021-01-01", "2021-12-31", true))).Read();

        var (_, list, _, _) = await (await client.GetAsync("/api/FinancialYear")).Read();
        Assert.Equal(second.GetProperty("id").GetInt32(), Assert.Single(list.EnumerateArray(), x => x.GetProperty("isActive").GetBoolean()).GetProperty("id").GetInt32());

        var firstId = first.GetProperty("id").GetInt32();
        // Updating the first year with isActive true moves the flag back to it and leaves the
        // second inactive. The response to this put is not checked.
        await client.PutAsJsonAsync($"/api/FinancialYear/{firstId}", new { id = firstId, title = "a", startDate = "2020-01-01", endDate = "2020-12-31", isActive = true });
        (_, list, _, _) = await (await client.GetAsync("/api/FinancialYear")).Read();
        Assert.Equal(firstId, Assert.Single(list.EnumerateArray(), x => x.GetProperty("isActive").GetBoolean()).GetProperty("id").GetInt32());
    }

    [Fact]
    public async Task Another_apps_year_is_not_found()
    {
        var owner = factory.ClientFor(ApiFactory.NewAppId());
        var other = factory.ClientFor(ApiFactory.NewAppId());
        var (_, created, _, _) = await (await owner.PostAsJsonAsync("/api/FinancialYear", Year("a", "2019-01-01", "2019-12-31"))).Read();
        var id = created.GetProperty("id").GetInt32();

        // Another app sees an empty list. On both update and delete of the owner's year it gets
        // 400 with a single not-found error, not an ownership error.
        var (_, list, _, _) = await (await other.GetAsync("/api/FinancialYear")).Read();
        Assert.Empty(list.EnumerateArray());
        var (status, _, errors, _) = await (await other.PutAsJsonAsync($"/api/FinancialYear/{id}", new { id, title = "x", startDate = "2019-01-01", endDate = "2019-12-31" })).Read();
        Assert.Equal((400, "اطلاعات درخواستی یافت نشد"), (status, errors.Single()));
        (status, _, errors, _) = await (await other.DeleteAsync($"/api/FinancialYear/{id}")).Read();
        Assert.Equal((400, "اطلاعات درخواستی یافت نشد"), (status, errors.Single()));
    }
}
