using System.Globalization;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using SyreRel.API.Common;
using SyreRel.API.Entities;
using SyreRel.API.Entities.AccountingObjects.Materials;
using SyreRel.API.Entities.AccountingObjects.Warehouses;
using SyreRel.API.Exceptions;
using SyreRel.API.Helpers;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Tests;

[Collection(ApiCollection.Name)]
public class AccountDocumentTests(ApiFactory factory)
{
    /// <summary>
    /// These match the AccountTransactionType values and are sent as raw ints in the JSON.
    /// </summary>
    private const int Debtor = 1, Creditor = 2;

    /// <summary>
    /// Lines default to the inventory subsidiary account; Balanced credits consumed materials, so
    /// two account titles come back.
    /// </summary>
    private static object Line(long amount, int type, int subId = AccountingHelper.InventorySubId) =>
        new { amount, subsidiaryAccountId = subId, transactionType = type };

    private static object Document(string description, params object[] transactions) =>
        new { description, transactions };

    private static object Balanced(string description = "doc") =>
        Document(description, Line(500, Debtor), Line(500, Creditor, AccountingHelper.ConsumedMaterialsCostSubId));

    /// <summary>
    /// Returns the document id and its per-app number, read from the accountDocumentId and
    /// accountId fields.
    /// </summary>
    private static async Task<(int Id, int Number)> Create(HttpClient client, object document)
    {
        var (status, data, errors, _) = await (await client.PostAsJsonAsync("/api/AccountDocument", document)).Read();
        Assert.True(status == 200, string.Join(",", errors));
        return (data.GetProperty("accountDocumentId").GetInt32(), data.GetProperty("accountId").GetInt32());
    }

    [Fact]
    public async Task Create_opens_the_current_persian_year_and_numbers_documents()
    {
        // A fresh app id starts with no year and no documents, so numbering begins at 1.
        var client = factory.ClientFor(ApiFactory.NewAppId());

        var (_, first) = await Create(client, Balanced());
        var (_, second) = await Create(client, Balanced());

        Assert.Equal((1, 2), (first, second));
        // Creating a document without a year id opened exactly one active year, titled with the
        // current Persian year.
        var (_, years, _, _) = await (await client.GetAsync("/api/FinancialYear")).Read();
        var year = Assert.Single(years.EnumerateArray());
        Assert.True(year.GetProperty("isActive").GetBoolean());
        Assert.Equal($"سال {new PersianCalendar().GetYear(DateTime.Now)}", year.GetProperty("title").GetString());
    }

    [Fact]
    public async Task Create_refuses_bad_transactions_with_the_codes_messages()
    {
        var client = factory.ClientFor(ApiFactory.NewAppId());
        async Task<string[]> Errors(object document) => (await (await client.PostAsJsonAsync("/api/AccountDocument", document)).Read()).Errors;

        // Each document breaks one rule only: 500 against 400 is unbalanced, the empty list passes
        // the other rules, and 0 against 0 balances but is zero.
        Assert.Equal(["مجموع مبلغ بدهکار و بستانکار معتبر نیست"], await Errors(Document("x", Line(500, Debtor), Line(400, Creditor))));
        Assert.Equal(["لیست تراکنش ها نمی تواند خالی باشد"], await Errors(Document("x")));
        Assert.Equal(["مبلغ صفر برای تراکنش ها مجاز نمی باشد"], await Errors(Document("x", Line(0, Debtor), Line(0, Creditor))));
        // No subsidiary account has id 999999; the trailing space is part of the expected message.
        Assert.Equal(["کد معین تراکنش ها صحیح نمی باشد "], await Errors(Document("x", Line(5, Debtor, 999999), Line(5, Creditor))));
    }

    [Fact]
    public async Task Create_refuses_a_register_date_outside_the_given_year()
    {
        var client = factory.ClientFor(ApiFactory.NewAppId());
        // The year runs from 2023-01-01 to 2023-12-31, so 2024-01-01 lies one day past its end.
        var (_, year, _, _) = await (await client.PostAsJsonAsync("/api/FinancialYear", new { title = "y", startDate = "2023-01-01", endDate = "2023-12-31" })).Read();

        var document = new
        {
            financialYearId = year.GetProperty("id").GetInt32(), registerDate = "2024-01-01", description = "x",
            transactions = new[] { Line(5, Debtor), Line(5, Creditor) }
        };
        var (status, _, errors, _) = await (await client.PostAsJsonAsync("/api/AccountDocument", document)).Read();

        Assert.Equal((400, "تاریخ سند باید در بازه سال مالی جاری باشد"), (status, errors.Single()));
    }

    [Fact]
    public async Task Update_replaces_the_lines_and_delete_removes_the_document()
    {
        var client = factory.ClientFor(ApiFactory.NewAppId());
        var (id, _) = await Create(client, Balanced());

        // Types and statuses of 1 are Manual and Temporary, so the document may still be edited.
        var update = new { id, description = "edited", type = 1, status = 1, transactions = new[] { Line(70, Debtor), Line(70, Creditor) } };
        var (status, _, errors, _) = await (await client.PutAsJsonAsync($"/api/AccountDocument/{id}", update)).Read();
        Assert.True(status == 200, string.Join(",", errors));
        var document = await factory.WithContext(c => c.AccountDocuments.Include(x => x.Transactions).SingleAsync(x => x.Id == id));
        Assert.Equal("edited", document.Description);
        Assert.Equal([70L, 70L], document.Transactions.Select(x => x.Amount));

        (status, _, _, _) = await (await client.DeleteAsync($"/api/AccountDocument/{id}")).Read();
        Assert.Equal(200, status);
        // Deleting through the API removes the lines and the row, while the service call only sets
        // IsDelete.
        Assert.False(await factory.WithContext(c => c.AccountTransactions.AnyAsync(x => x.AccountDocumentId == id)));
        Assert.False(await factory.WithContext(c => c.AccountDocuments.AnyAsync(x => x.Id == id)));
    }

    [Fact]
    public async Task Automatic_documents_need_an_app_token_and_permanent_ones_are_kept()
    {
        var appId = ApiFactory.NewAppId();
        var client = factory.ClientFor(appId);
        var (automatic, _) = await Create(client, new { description = "a", type = (int)DocumentType.Automatic, transactions = new[] { Line(5, Debtor), Line(5, Creditor) } });
        var (permanent, _) = await Create(client, new { description = "p", status = (int)AccountDocumentStatus.Permanent, transactions = new[] { Line(5, Debtor), Line(5, Creditor) } });
        var update = new { id = automatic, description = "a2", type = (int)DocumentType.Automatic, transactions = new[] { Line(6, Debtor), Line(6, Creditor) } };

        // A permanent document cannot be deleted, even by its own app.
        Assert.Equal(["اسناد حسابداری پس از قطعی شدن قابل حذف نیستند"], (await (await client.DeleteAsync($"/api/AccountDocument/{permanent}")).Read()).Errors);

        // A header a caller sets itself is no token of the app.
        client.DefaultRequestHeaders.Add("FromApp", "true");
        Assert.Equal(["سند های اتوماتیک قابل ویرایش نیستند"], (await (await client.PutAsJsonAsync($"/api/AccountDocument/{automatic}", update)).Read()).Errors);
        Assert.Equal(["سند های اتوماتیک قابل حذف نیستند"], (await (await client.DeleteAsync($"/api/AccountDocument/{automatic}")).Read()).Errors);

        // Only a client built with fromApp counts as the app, so its edit and delete of the
        // automatic document succeed.
        var app = factory.ClientFor(appId, fromApp: true);
        Assert.Equal(200, (await (await app.PutAsJsonAsync($"/api/AccountDocument/{automatic}", update)).Read()).Status);
        Assert.Equal(200, (await (await app.DeleteAsync($"/api/AccountDocument/{automatic}")).Read()).Status);
    }

    [Fact]
    public async Task Service_reads_a_document_with_its_accounts_and_marks_a_deleted_one()
    {
        var appId = ApiFactory.NewAppId();
        var (id, _) = await Create(factory.ClientFor(appId), Balanced("read me"));
        var (plainId, _) = await Create(factory.ClientFor(appId), Balanced());
        // A fixed due date lets the read-back compare exact values.
        var due = new DateTime(2025, 3, 1);
        await factory.WithContext(async c =>
        {
            // Checks are attached through the context directly, since the create request carries
            // none.
            c.AddRange(new[] { ("778899", 1000L), ("112233", 2500L) }.Select(x => new AccountDocumentCheck
            {
                AccountDocumentId = id,
                Check = new Check { AppId = appId, CheckNumber = x.Item1, Amount = x.Item2, Bank = "Melli", IssueDate = due.AddDays(-30), DueDate = due }
            }));
            return await c.SaveChangesAsync();
        });
        using var scope = factory.ScopeFor(appId);
        var service = scope.ServiceProvider.GetRequiredService<IAccountDocumentService>();

        var document = await service.GetAccountingDocumentByIdAsync(id);
        Assert.Equal("read me", document!.Description);
        Assert.Equal([("112233", 2500L, "Melli", due), ("778899", 1000L, "Melli", due)],
            document.Checks.Select(x => (x.CheckNumber, x.Amount, x.Bank, x.DueDate)).OrderBy(x => x.CheckNumber));
        Assert.Empty((await service.GetAccountingDocumentByIdAsync(plainId))!.Checks);
        // Balanced uses two subsidiary accounts, so both titles come back.
        Assert.Equal(new[] { "موجودی انبار", "مواد مصرفی" }.Order(), document.Transactions.Select(x => x.SubsidiaryAccountTitle).Order());

        await service.DeleteAccountDocumentAsync(id);
        Assert.True(await factory.WithContext(c => c.AccountDocuments.Where(x => x.Id == id).Select(x => x.IsDelete).SingleAsync()));
        // No document has id int.MaxValue, so the delete throws.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAccountDocumentAsync(int.MaxValue));
    }

    [Fact]
    public async Task Service_reads_a_person_of_the_app_only()
    {
        var appId = ApiFactory.NewAppId();
        var personId = await factory.WithContext(async c =>
        {
            var person = new AccountingPerson { AppId = appId, Name = "Ali", CustomId = 1, PhoneNumbers = [new AccountingPersonPhone { Title = "m", PhoneNumber = "0912" }] };
            c.Add(person);
            await c.SaveChangesAsync();
            return person.Id;
        });
        using var scope = factory.ScopeFor(appId);
        var service = scope.ServiceProvider.GetRequiredService<IAccountDocumentService>();

        var person = await service.GetAccountingPersonByIdAsync(new() { Id = personId });
        Assert.Equal(("Ali", "0912"), (person.Name, person.PhoneNumbers.Single().PhoneNumber));

        // A scope of another app cannot see this app's person and throws.
        using var otherScope = factory.ScopeFor(ApiFactory.NewAppId());
        await Assert.ThrowsAsync<BadRequestException>(() => otherScope.ServiceProvider.GetRequiredService<IAccountDocumentService>().GetAccountingPersonByIdAsync(new() { Id = personId }));
    }

    [Fact]
    public async Task Service_deletes_and_unlinks_the_document_of_a_pharmacy_sale_factor()
    {
        var appId = ApiFactory.NewAppId();
        var (documentId, _) = await Create(factory.ClientFor(appId), Balanced());
        var (linked, unlinked) = await factory.WithContext(async c =>
        {
            var warehouse = new Warehouse { Title = "w", Comment = "c" };
            // Both factors share one warehouse; only the first one is linked to the document.
            var withDocument = new SaleFactor { Warehouse = warehouse, Pharmacy = true, AccountDocumentId = documentId };
            var withoutDocument = new SaleFactor { Warehouse = warehouse, Pharmacy = true };
            c.AddRange(withDocument, withoutDocument);
            await c.SaveChangesAsync();
            return (withDocument.Id, withoutDocument.Id);
        });
        using var otherScope = factory.ScopeFor(ApiFactory.NewAppId());
        // A call from another app fails and leaves the link in place.
        await Assert.ThrowsAsync<BadRequestException>(() => otherScope.ServiceProvider.GetRequiredService<IAccountDocumentService>().DeleteAccountDocumentByFactorIdAsync(linked));
        Assert.Equal(documentId, await factory.WithContext(c => c.Set<SaleFactor>().Where(x => x.Id == linked).Select(x => x.AccountDocumentId).SingleAsync()));

        using var scope = factory.ScopeFor(appId);
        var service = scope.ServiceProvider.GetRequiredService<IAccountDocumentService>();
        await service.DeleteAccountDocumentByFactorIdAsync(linked);

        // The app's own call clears the factor's link and marks the document deleted.
        Assert.Null(await factory.WithContext(c => c.Set<SaleFactor>().Where(x => x.Id == linked).Select(x => x.AccountDocumentId).SingleAsync()));
        Assert.True(await factory.WithContext(c => c.AccountDocuments.Where(x => x.Id == documentId).Select(x => x.IsDelete).SingleAsync()));
        // A factor without a document and a missing factor fail with distinct messages.
        Assert.Equal("برای این مورد سندی ثبت نشده است", (await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAccountDocumentByFactorIdAsync(unlinked))).Message);
        Assert.Equal("اطلاعات درخواستی یافت نشد", (await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAccountDocumentByFactorIdAsync(int.MaxValue))).Message);
    }
}
