/*
 * Exercises warehouse releases end to end. Creating a release lowers stock, costs the items at the
 * average purchase price and links an automatic accounting document. Updating, re-documenting and
 * deleting then keep stock and documents in step. Stocked seeds the state each test starts from.
 * Document loads a document with its transactions and checks that it is automatic, with one debit
 * and one credit line. The last test calls the account document service directly to show that
 * transfers and release costing price each line at the average purchase price, rounded line by
 * line.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using SyreRel.Api.DTOs.Requests.WareHouseRelease;
using SyreRel.Api.DTOs.Requests.WareHouseTransfer;
using SyreRel.Api.Interfaces;
using SyreRel.API.Common;
using SyreRel.API.DTOs.Requests.Material;
using SyreRel.API.DTOs.Requests.WareHouse;
using SyreRel.API.DTOs.Requests.WareHouseRelease;
using SyreRel.API.Entities.AccountingObjects.Materials;
using SyreRel.API.Exceptions;
using SyreRel.API.Helpers;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Tests;

[Collection(ApiCollection.Name)]
public class WareHouseReleaseTests(ApiFactory factory)
{
    /// <summary>
    /// Refusal message shared by the tests in which the material has no purchase receipt in the
    /// clinic asked about.
    /// </summary>
    private const string NoReceipt = "برای کالا مورد نظر رسید انباری ثبت نشده و ارزش کالا قابل محاسبه نمی باشد";

    /// <summary>
    /// A clinic's warehouse holding 10 of a material bought at 100 and 105.
    /// </summary>
    private async Task<(int ClinicId, int WarehouseId, int MaterialId)> Stocked(IServiceProvider services)
    {
        var clinicId = ApiFactory.NewAppId();
        var warehouses = services.GetRequiredService<IWarehouseService>();
        var warehouse = await warehouses.AddAsync(new CreateWareHouseDto { Title = "store", Comment = "c", ClinicId = clinicId });
        var materialId = await WarehouseTests.Material(factory, "gloves");
        // Ten sub-units go into stock, while the purchase factor below supplies two receipt
        // prices, 100 and 105. Their average of 102.5 is what costing uses.
        await warehouses.IncreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto { WareHouseId = warehouse.Id, MaterialId = materialId, SubUnitCount = 10 });
        await factory.WithContext(async c =>
        {
            c.Add(new PurchaseFactor
            {
                WareHouseId = warehouse.Id, ClinicId = clinicId,
                PurchaseFactorDetails = [new() { MaterialId = materialId, SubUnitPurchasePrice = 100 }, new() { MaterialId = materialId, SubUnitPurchasePrice = 105 }]
            });
            return await c.SaveChangesAsync();
        });
        return (clinicId, warehouse.Id, materialId);
    }

    /// <summary>
    /// Releaser 4 and receiver 5 are fixed so the list filters can be checked. A null unit price
    /// leaves costing to the average purchase price.
    /// </summary>
    private static AddWareHouseReleaseDto Release(int clinicId, int warehouseId, int materialId, decimal count, long? unitPrice = null) => new()
    {
        ClinicId = clinicId, WareHouseId = warehouseId, ReleaserId = 4, ReceiverId = 5,
        Materials = [new() { MaterialId = materialId, Count = count, UnitPrice = unitPrice }]
    };

    private Task<(long Debit, long Credit, int DebitSub, bool Deleted)> Document(int documentId) => factory.WithContext(async c =>
    {
        var document = await c.AccountDocuments.Include(x => x.Transactions).SingleAsync(x => x.Id == documentId);
        // Single throws unless there is exactly one debtor and one creditor transaction, so a
        // document with split lines fails here.
        var debit = document.Transactions.Single(x => x.TransactionType == AccountTransactionType.Debtor);
        var credit = document.Transactions.Single(x => x.TransactionType == AccountTransactionType.Creditor);
        Assert.Equal(DocumentType.Automatic, document.Type);
        // IsDelete lets the tests see that a replaced or removed document is kept but marked
        // deleted.
        return (debit.Amount, credit.Amount, debit.SubsidiaryAccountId, document.IsDelete);
    });

    [Fact]
    public async Task A_release_lowers_stock_is_costed_and_gets_a_balanced_automatic_document()
    {
        var appId = ApiFactory.NewAppId();
        using var scope = factory.ScopeFor(appId);
        var service = scope.ServiceProvider.GetRequiredService<IWareHouseReleaseService>();
        var warehouses = scope.ServiceProvider.GetRequiredService<IWarehouseService>();
        var (clinicId, warehouseId, materialId) = await Stocked(scope.ServiceProvider);

        var release = await service.CreateAsync(Release(clinicId, warehouseId, materialId, 3));

        // 10 in stock minus the 3 released.
        Assert.Equal(7, await warehouses.InventoryInquiryByWareHouseAsync(materialId, warehouseId));
        // The total multiplies the unrounded average (102.5); the document prices the items at the
        // rounded average that costing leaves on them (103).
        Assert.Equal(308, release.TotalAmount);
        // 3 × 103 = 309 on each side, with the debit on the consumed materials cost subsidiary
        // account.
        Assert.Equal((309L, 309L, AccountingHelper.ConsumedMaterialsCostSubId, false), await Document(release.AccountDocumentId!.Value));
        var item = Assert.Single(await service.GetReleaseDetailsAsync(release.Id));
        // The detail row is an outgoing movement of 3 at the rounded unit price of 103.
        Assert.Equal(("gloves", WareHouseTransactionType.Outgoing, 3m, (long?)103), (item.MaterialName, item.TransactionType, item.Count, item.UnitPrice));

        var page = await service.GetAsync(new GetWareHouseReleaseParams { WareHouseId = warehouseId, ReleaserId = 4 });
        Assert.Equal((release.Id, "store"), (page.List.Single().Id, page.List.Single().WarehouseTitle));
        // Receiver 99 matches nothing, and page 2 of size 1 is empty because the warehouse has a
        // single release.
        Assert.Empty((await service.GetAsync(new GetWareHouseReleaseParams { WareHouseId = warehouseId, ReceiverId = 99 })).List);
        Assert.Empty((await service.GetAsync(new GetWareHouseReleaseParams { WareHouseId = warehouseId, PageNumber = 2, PageSize = 1 })).List);
    }

    [Fact]
    public async Task Own_prices_win_and_a_material_without_receipts_is_refused()
    {
        using var scope = factory.ScopeFor(ApiFactory.NewAppId());
        var service = scope.ServiceProvider.GetRequiredService<IWareHouseReleaseService>();
        var (clinicId, warehouseId, materialId) = await Stocked(scope.ServiceProvider);

        // A unit price given in the request replaces the average: 2 × 250 = 500.
        var release = await service.CreateAsync(Release(clinicId, warehouseId, materialId, 2, 250));
        Assert.Equal(500, release.TotalAmount);

        var unbought = await WarehouseTests.Material(factory, "unbought");
        await scope.ServiceProvider.GetRequiredService<IWarehouseService>().IncreaseMaterialInventoryCountAsync(
            new UpdateMaterialInventoryCountDto { WareHouseId = warehouseId, MaterialId = unbought, SubUnitCount = 5 });
        // The material is in stock but has no purchase receipt, so it cannot be costed.
        var error = await Assert.ThrowsAsync<BadRequestException>(() => service.CreateAsync(Release(clinicId, warehouseId, unbought, 1)));
        Assert.Equal(NoReceipt, error.Message);
        // The warehouse belongs to clinicId, so asking for it under clinicId + 1 finds no
        // warehouse.
        Assert.Equal("اطلاعات انبار یافت نشد", (await Assert.ThrowsAsync<BadRequestException>(() => service.CreateAsync(Release(clinicId + 1, warehouseId, materialId, 1)))).Message);
    }

    [Fact]
    public async Task Update_waits_for_the_document_then_replaces_the_movements_and_delete_restores_stock()
    {
        using var scope = factory.ScopeFor(ApiFactory.NewAppId());
        var service = scope.ServiceProvider.GetRequiredService<IWareHouseReleaseService>();
        var warehouses = scope.ServiceProvider.GetRequiredService<IWarehouseService>();
        var (clinicId, warehouseId, materialId) = await Stocked(scope.ServiceProvider);
        var release = await service.CreateAsync(Release(clinicId, warehouseId, materialId, 3));
        var firstDocument = release.AccountDocumentId!.Value;
        var priced = await WarehouseTests.Material(factory, "priced");
        await warehouses.IncreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto { WareHouseId = warehouseId, MaterialId = priced, SubUnitCount = 2 });
        var update = new UpdateWareHouseReleaseDto
        {
            Id = release.Id, ClinicId = clinicId, WareHouseId = warehouseId, ReleaserId = 4,
            Materials = [new() { MaterialId = materialId, Count = 5 }, new() { MaterialId = priced, Count = 1, UnitPrice = 60 }]
        };

        // UpdateAsync refuses while the release still has its document.
        var error = await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateAsync(update));
        Assert.Equal("جهت ویرایش ابتدا اقدام به حذف سند حسابداری مرتبط نمایید", error.Message);

        // Removing the document only marks it deleted, as the next assertion shows.
        await service.DeleteAccountDocumentAsync(release.Id);
        Assert.True((await Document(firstDocument)).Deleted);
        await service.UpdateAsync(update);
        // Stock is now 10 − 5 = 5, so the update replaced the earlier movement of 3 rather than
        // adding to it. The priced material drops from 2 to 1.
        Assert.Equal(5, await warehouses.InventoryInquiryByWareHouseAsync(materialId, warehouseId));
        Assert.Equal(1, await warehouses.InventoryInquiryByWareHouseAsync(priced, warehouseId));
        // The item sent without a price is costed at 103 again, while the priced one keeps its 60.
        Assert.Equal([(5m, (long?)103), (1m, 60)], (await service.GetReleaseDetailsAsync(release.Id)).Select(x => (x.Count, x.UnitPrice)).OrderByDescending(x => x.Count));
        // 5 × 102.5 = 512.5 comes out as 513, and adding 60 gives 573.
        Assert.Equal(573, await factory.WithContext(c => c.WareHouseReleases.Where(x => x.Id == release.Id).Select(x => x.TotalAmount).SingleAsync()));

        var linked = await service.CreateAccountDocumentForWarehouseReleaseAsync(release.Id);
        var (debit, credit, _, _) = await Document(linked);
        // The document uses the rounded unit prices instead: 5 × 103 + 60 = 575.
        Assert.Equal((575L, 575L), (debit, credit));
        await service.DeleteAsync(release.Id);
        // Deleting the release puts back the 5 still released and marks its document deleted.
        Assert.Equal(10, await warehouses.InventoryInquiryByWareHouseAsync(materialId, warehouseId));
        Assert.True((await Document(linked)).Deleted);
        Assert.False(await factory.WithContext(c => c.WareHouseReleases.AnyAsync(x => x.Id == release.Id)));
    }

    [Fact]
    public async Task A_second_document_is_refused_while_one_is_linked_and_re_create_replaces_it()
    {
        using var scope = factory.ScopeFor(ApiFactory.NewAppId());
        var service = scope.ServiceProvider.GetRequiredService<IWareHouseReleaseService>();
        var (clinicId, warehouseId, materialId) = await Stocked(scope.ServiceProvider);
        // 2 × 50 = 100, the amount both later documents carry.
        var release = await service.CreateAsync(Release(clinicId, warehouseId, materialId, 2, 50));
        var first = release.AccountDocumentId!.Value;

        var error = await Assert.ThrowsAsync<BadRequestException>(() => service.CreateAccountDocumentAsync(release.Id));
        Assert.Equal("برای این مورد قبلا سند ثبت شده است. جهت ثبت مجدد, ابتدا اقدام به حذف سند مرتبط نمایید", error.Message);

        // Unlike CreateAccountDocumentAsync, this call marks the linked document deleted and links
        // a new one.
        var replacement = await service.CreateAccountDocumentForWarehouseReleaseAsync(release.Id);
        Assert.NotEqual(first, replacement);
        Assert.True((await Document(first)).Deleted);
        var (debit, credit, _, deleted) = await Document(replacement);
        Assert.Equal((100L, 100L, false), (debit, credit, deleted));

        await service.DeleteAccountDocumentAsync(release.Id);
        // Once the document is removed, CreateAccountDocumentAsync succeeds and again debits the
        // consumed materials cost account.
        var again = await service.CreateAccountDocumentAsync(release.Id);
        var (againDebit, _, againDebitSub, _) = await Document(again);
        Assert.Equal((100L, AccountingHelper.ConsumedMaterialsCostSubId), (againDebit, againDebitSub));
    }

    [Fact]
    public async Task Transfer_documents_and_costs_use_average_purchase_prices()
    {
        using var scope = factory.ScopeFor(ApiFactory.NewAppId());
        var service = scope.ServiceProvider.GetRequiredService<IWareHouseAccountDocumentService>();
        var (clinicId, _, materialId) = await Stocked(scope.ServiceProvider);
        var items = new List<WareHouseReleaseItemDto> { new() { MaterialId = materialId, Count = 3 } };

        // 3 × 102.5 = 307.5 comes out as 308.
        Assert.Equal(308, await service.CalcMaterialCostForWareHouseReleaseAsync(items, null, clinicId));
        // The cost call writes the rounded average of 103 back into the item it was given.
        Assert.Equal(103, items[0].UnitPrice);

        var documentId = await service.AddWareHouseTransferAccountDocumentAsync(new AddWarehouseTransferDto
        {
            ClinicId = clinicId, TransfereeUserId = 8, Materials = [new() { MaterialId = materialId, Count = 3 }, new() { MaterialId = materialId, Count = 1 }]
        }, 1);
        var (transferDebit, transferCredit, _, _) = await Document(documentId);
        // Each transfer line is rounded on its own: 307.5 becomes 308 and 102.5 becomes 103,
        // giving 411 where 4 × 102.5 would give 410.
        Assert.Equal((411L, 411L), (transferDebit, transferCredit));
        // The fresh items carry no unit price, and clinicId + 1 has no receipts, so costing is
        // refused.
        var error = await Assert.ThrowsAsync<BadRequestException>(() => service.CalcMaterialCostForWareHouseReleaseAsync(items.Select(x => new WareHouseReleaseItemDto { MaterialId = x.MaterialId, Count = 1 }).ToList(), null, clinicId + 1));
        Assert.Equal(NoReceipt, error.Message);
    }
}
