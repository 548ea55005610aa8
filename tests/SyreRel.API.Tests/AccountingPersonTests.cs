/*
 * Exercises the AccountingPerson endpoints end to end against the program run by the shared
 * ApiFactory fixture. Person seeds rows straight through the program's context, and the tests then
 * read them back over HTTP with a bearer client for one app id. Each test takes fresh ids from
 * ApiFactory.NewAppId, so rows that other tests seed under their own ids stay outside its filters.
 * Numbers reduces a list response to the customId of each row in order, and the list assertions
 * compare those numbers.
 */
using System.Net.Http.Json;
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Entities;
using SyreRel.API.Helpers;

namespace SyreRel.API.Tests;

[Collection(ApiCollection.Name)]
public class AccountingPersonTests(ApiFactory factory)
{
    /// <summary>
    /// Saves a person with one address, one phone and one accounting object, linked through the
    /// navigation collections, so a single SaveChangesAsync inserts the whole graph. The returned
    /// entity then carries the generated keys, which the delete test reads through Id and
    /// AccountingObjects[0].Id. Each call creates a new city instead of looking one up.
    /// </summary>
    private Task<AccountingPerson> Person(int appId, int customId, string name, string? first = null, string? last = null) => factory.WithContext(async c =>
    {
        var city = new IranCity { Name = "Tehran" };
        var person = new AccountingPerson
        {
            AppId = appId, CustomId = customId, Name = name, FirstName = first, LastName = last,
            Addresses = [new AccountingPersonAddress { Title = "home", City = city }],
            PhoneNumbers = [new AccountingPersonPhone { Title = "mobile", PhoneNumber = "0912" }],
            AccountingObjects = [new AccountingObject { AppId = appId, Name = name }]
        };
        c.Add(person);
        await c.SaveChangesAsync();
        return person;
    });

    /// <summary>
    /// Only the data.list array of the envelope is read. An empty query still sends the trailing
    /// '?', which gives the unfiltered first page.
    /// </summary>
    private static async Task<int[]> Numbers(HttpClient client, string query)
    {
        var (_, data, _, _) = await (await client.GetAsync("/api/AccountingPerson?" + query)).Read();
        return data.GetProperty("list").EnumerateArray().Select(x => x.GetProperty("customId").GetInt32()).ToArray();
    }

    [Fact]
    public async Task List_filters_newest_number_first_and_pages()
    {
        var appId = ApiFactory.NewAppId();
        var client = factory.ClientFor(appId);
        var ali = await Person(appId, 1, "Ali Rezaei", "Ali", "Rezaei");
        await Person(appId, 2, "Sara Ahmadi", "Sara", "Ahmadi");
        await Person(appId, 3, "Pharma Co");
        // Seeded under a different app id, so the unfiltered list below proves scoping by app:
        // customId 4 must not appear.
        await Person(ApiFactory.NewAppId(), 4, "Other app");

        // With no filters, the app's three rows come back with the highest customId first: 3, 2,
        // 1.
        Assert.Equal(new[] { 3, 2, 1 }, await Numbers(client, ""));
        // Name filters match substrings. 'Al' hits the first name Ali, 'hmad' hits the last name
        // Ahmadi, and 'Co' hits the name Pharma Co. The person seeded without a first or last name
        // takes part only in the name filter.
        Assert.Equal(new[] { 1 }, await Numbers(client, "firstName=Al"));
        Assert.Equal(new[] { 2 }, await Numbers(client, "lastName=hmad"));
        Assert.Equal(new[] { 3 }, await Numbers(client, "name=Co"));
        // id filters by database key, while customId filters by the app's own number.
        Assert.Equal(new[] { 1 }, await Numbers(client, $"id={ali.Id}"));
        Assert.Equal(new[] { 2 }, await Numbers(client, "customId=2"));
        // Page 2 with size 1 over the order 3, 2, 1 is the second row, customId 2.
        Assert.Equal(new[] { 2 }, await Numbers(client, "pageNumber=2&pageSize=1"));
    }

    [Fact]
    public async Task Delete_removes_the_person_with_addresses_phones_and_objects_unless_used()
    {
        var appId = ApiFactory.NewAppId();
        var client = factory.ClientFor(appId);
        var person = await Person(appId, 1, "A");
        var used = await Person(appId, 2, "B");
        // Posts a balanced two-line document whose debit line names the second person's accounting
        // object, which marks that person as used. The response is not checked.
        await client.PostAsJsonAsync("/api/AccountDocument", new
        {
            description = "d",
            transactions = new object[]
            {
                new { amount = 5, subsidiaryAccountId = AccountingHelper.InventorySubId, transactionType = 1, accountingObjectId = used.AccountingObjects[0].Id },
                new { amount = 5, subsidiaryAccountId = AccountingHelper.ConsumedMaterialsCostSubId, transactionType = 2 }
            }
        });

        // Deleting the referenced person is refused with the used-in-documents error.
        Assert.Equal(["اطلاعات این شخص در اسناد حسابداری استفاده شده و قابل حذف نمی باشد"], (await (await client.DeleteAsync($"/api/AccountingPerson/{used.Id}")).Read()).Errors);
        // A client for a fresh app id gets the not-found error for this person's id. The person
        // therefore still exists, and the owner's delete on the next line can succeed.
        Assert.Equal(["اطلاعات درخواستی یافت نشد"], (await (await factory.ClientFor(ApiFactory.NewAppId()).DeleteAsync($"/api/AccountingPerson/{person.Id}")).Read()).Errors);
        // The owner's delete succeeds. The four queries below check that the addresses, phones,
        // accounting objects and the person row are all gone, each query running in a scope of its
        // own.
        Assert.Equal(200, (await (await client.DeleteAsync($"/api/AccountingPerson/{person.Id}")).Read()).Status);
        Assert.False(await factory.WithContext(c => c.Set<AccountingPersonAddress>().AnyAsync(x => x.AccountingPersonId == person.Id)));
        Assert.False(await factory.WithContext(c => c.Set<AccountingPersonPhone>().AnyAsync(x => x.AccountingPersonId == person.Id)));
        Assert.False(await factory.WithContext(c => c.AccountingObjects.AnyAsync(x => x.AccountingPersonId == person.Id)));
        Assert.False(await factory.WithContext(c => c.Set<AccountingPerson>().AnyAsync(x => x.Id == person.Id)));
    }

    [Fact]
    public async Task Type_lists_answer_persian_titles()
    {
        var client = factory.ClientFor(ApiFactory.NewAppId());

        // These endpoints need no seeded data. Only the title of each entry is compared, in the
        // order returned.
        var (_, baseTypes, _, _) = await (await client.GetAsync("/api/AccountingPerson/BaseType")).Read();
        var (_, subTypes, _, _) = await (await client.GetAsync("/api/AccountingPerson/SubType")).Read();

        Assert.Equal(["حقیقی", "حقوقی"], baseTypes.EnumerateArray().Select(x => x.GetProperty("title").GetString()));
        Assert.Equal(["مشتری", "تامین کننده", "واسطه"], subTypes.EnumerateArray().Select(x => x.GetProperty("title").GetString()));
    }
}
