/*
 * Integration tests for the stock-taking (warehouse rotation) service, run in the shared
 * ApiFactory collection. Each test takes its services from one ScopeFor(1) scope. Stocked fills a
 * new warehouse with two materials through the warehouse service, and Count builds the rotation
 * request that is then created, read, updated, validated or deleted. The tests check what a
 * rotation records next to each counted number, how validation treats materials the warehouse
 * doesn't hold, why update and delete are refused while linked rows exist, and how listing
 * filters, sorts and pages. Rows the services can't set up are written or edited directly through
 * factory.WithContext.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using SyreRel.Api.DTOs.Requests.WareHouseRotation;
using SyreRel.Api.Interfaces;
using SyreRel.API.Common;
using SyreRel.API.DTOs.Requests.Material;
using SyreRel.API.DTOs.Requests.WareHouse;
using SyreRel.API.Entities.AccountingObjects.Materials;
using SyreRel.API.Entities.AccountingObjects.Warehouses;
using SyreRel.API.Exceptions;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Tests;

[Collection(ApiCollection.Name)]
public class WareHouseRotationTests(ApiFactory factory)
{
    /// <summary>
    /// A warehouse holding 10 of one material and 4 of another.
    /// </summary>
    private async Task<(int WarehouseId, int First, int Second)> Stocked(IServiceProvider services)
    {
        // The warehouse service comes from the caller's provider, so stocking runs in the same
        // scope as the rotation service under test, while the materials themselves are written
        // through WarehouseTests.Material.
        var warehouses = services.GetRequiredService<IWarehouseService>();
        var warehouse = await warehouses.AddAsync(new CreateWareHouseDto { Title = "store", Comment = "c", ClinicId = 1 });
        var first = await WarehouseTests.Material(factory, "gloves");
        var second = await WarehouseTests.Material(factory, "masks");
        // Stock goes in through IncreaseMaterialInventoryCountAsync, not as raw rows, so the
        // rotation later reads in-app counts of 10 and 4.
        await warehouses.IncreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto { WareHouseId = warehouse.Id, MaterialId = first, SubUnitCount = 10 });
        await warehouses.IncreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto { WareHouseId = warehouse.Id, MaterialId = second, SubUnitCount = 4 });
        return (warehouse.Id, first, second);
    }

    /// <summary>
    /// The first material is counted at 7 against 10 held, and the second at 6 against 4 held, with
    /// unit price 20. The update step reuses this request's Materials list.
    /// </summary>
    private static CreateWareHouseRotationDto Count(int warehouseId, int first, int second) => new()
    {
        WarehouseId = warehouseId, UserId = 3, Description = "yearly",
        Materials = [new() { MaterialId = first, CountedNumber = 7 }, new() { MaterialId = second, CountedNumber = 6, UnitPrice = 20 }]
    };

    [Fact]
    public async Task Stock_taking_records_stock_beside_the_count_and_is_read_updated_and_deleted()
    {
        // Every service in this test resolves from this one scope.
        using var scope = factory.ScopeFor(1);
        var service = scope.ServiceProvider.GetRequiredService<IWareHouseRotationService>();
        var (warehouseId, first, second) = await Stocked(scope.ServiceProvider);

        var rotation = await service.CreateAsync(Count(warehouseId, first, second));

        // The in-app counts are the stocked 10 and 4. The deduction is 10 − 7 = 3 and the addition
        // is 6 − 4 = 2, so shortfalls and surpluses are totalled separately rather than netted
        // into 1.
        Assert.Equal([(10m, 7), (4m, 6)], rotation.Materials.Select(x => (x.CountInApp, x.CountedNumber)));
        Assert.Equal((3m, 2m), (rotation.DeductionCount, rotation.AdditionCount));
        var read = await service.GetAsync(rotation.Id);
        Assert.Equal(("store", 3m), (read.WarehouseTitle, read.DeductionCount));
        Assert.Equal(["gloves", "masks"], read.Materials.Select(x => x.MaterialName));

        // Adding 5 gloves after creation raises stock to 15. The update is then expected to take
        // CountInApp from current stock, not from the 10 recorded at creation.
        await scope.ServiceProvider.GetRequiredService<IWarehouseService>().IncreaseMaterialInventoryCountAsync(
            new UpdateMaterialInventoryCountDto { WareHouseId = warehouseId, MaterialId = first, SubUnitCount = 5 });
        var update = Count(warehouseId, first, second);
        // A recount of 12 against 15 gives deduction 3 and addition 0 for the first material, as
        // the assertion below traces.
        update.Materials[0].CountedNumber = 12;
        var updated = await service.UpdateAsync(new UpdateWareHouseRotationDto { Id = rotation.Id, WarehouseId = warehouseId, UserId = 3, Description = "recount", Materials = update.Materials });
        Assert.Equal((15m, 12, 3m, 0m), updated.Materials.Where(x => x.MaterialId == first).Select(x => (x.CountInApp, x.CountedNumber, x.DeductionCount, x.AdditionCount)).Single());
        var reread = await service.GetAsync(rotation.Id);
        Assert.Equal("recount", reread.Description);
        // The second material's stock never changed, so it still shows 4 in the app against 6
        // counted.
        Assert.Equal([(15m, 12), (4m, 6)], reread.Materials.OrderBy(x => x.MaterialId).Select(x => (x.CountInApp, x.CountedNumber)));

        await service.DeleteAsync(rotation.Id);
        // Deletion is checked on the context, independent of the service's own read path.
        Assert.False(await factory.WithContext(c => c.WarehouseRotations.AnyAsync(x => x.Id == rotation.Id)));
    }

    [Fact]
    public async Task Validation_refuses_a_material_the_warehouse_does_not_hold()
    {
        using var scope = factory.ScopeFor(1);
        var service = scope.ServiceProvider.GetRequiredService<IWareHouseRotationService>();
        var (warehouseId, first, _) = await Stocked(scope.ServiceProvider);
        var stranger = await WarehouseTests.Material(factory, "stranger");

        // The second slot holds a material never stocked in this warehouse, so ValidateAsync
        // throws a BadRequestException whose message carries that material's id.
        var error = await Assert.ThrowsAsync<BadRequestException>(() => service.ValidateAsync(Count(warehouseId, first, stranger)));

        Assert.Equal($"اطلاعات مواد مصرفی  با کد {stranger} در انبار انتخاب شده یافت نشد", error.Message);
    }

    [Fact]
    public async Task Update_and_delete_are_refused_only_while_a_factor_or_release_points_at_it()
    {
        using var scope = factory.ScopeFor(1);
        var service = scope.ServiceProvider.GetRequiredService<IWareHouseRotationService>();
        var (warehouseId, first, second) = await Stocked(scope.ServiceProvider);
        // Three identical rotations let each kind of link point at its own row. The rotation named
        // free gets no link.
        var withFactor = await service.CreateAsync(Count(warehouseId, first, second));
        var withRelease = await service.CreateAsync(Count(warehouseId, first, second));
        var free = await service.CreateAsync(Count(warehouseId, first, second));
        await factory.WithContext(async c =>
        {
            // These rows go straight into the context: a purchase factor of type WarehouseRotation
            // pointing at one rotation, and a release pointing at another.
            c.Add(new PurchaseFactor { WareHouseId = warehouseId, WarehouseRotationId = withFactor.Id, FactorType = PurchaseFactorType.WarehouseRotation });
            c.Add(new WareHouseRelease { WareHouseId = warehouseId, WarehouseRotationId = withRelease.Id });
            return await c.SaveChangesAsync();
        });

        // Each kind of link yields its own message, and both are raised by DeleteAsync.
        Assert.Equal("جهت ویرایش ابتدا اقدام به حذف  رسید انبار کنید", (await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(withFactor.Id))).Message);
        Assert.Equal("جهت ویرایش ابتدا اقدام به حذف خروج از انبار کنید", (await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(withRelease.Id))).Message);
        // For the unlinked rotation, the validation returns without throwing and the delete goes
        // through.
        await service.ValidateDeleteOrUpdateAsync(free.Id);
        await service.DeleteAsync(free.Id);
    }

    [Fact]
    public async Task List_filters_by_date_and_warehouse_sorts_and_pages()
    {
        using var scope = factory.ScopeFor(1);
        var service = scope.ServiceProvider.GetRequiredService<IWareHouseRotationService>();
        var (warehouseId, first, second) = await Stocked(scope.ServiceProvider);
        var older = await service.CreateAsync(Count(warehouseId, first, second));
        var newer = await service.CreateAsync(Count(warehouseId, first, second));
        // ExecuteUpdateAsync backdates older's CreateDate without going through the service,
        // giving the date filters two rows to split. The newer rotation keeps its creation date.
        await factory.WithContext(c => c.WarehouseRotations.Where(x => x.Id == older.Id).ExecuteUpdateAsync(s => s.SetProperty(x => x.CreateDate, new DateTime(2020, 1, 1))));

        // This helper reduces a paged list result to its ids in the order returned.
        async Task<int[]> Ids(GetWarehouseRotationParams request) => (await service.GetAsync(request)).List.Select(x => x.Id).ToArray();

        Assert.Equal([older.Id, newer.Id], await Ids(new GetWarehouseRotationParams { WareHouseId = warehouseId, OrderBy = Order_By.CreateDate, OrderType = Order_Type.Ascending }));
        Assert.Equal([newer.Id, older.Id], await Ids(new GetWarehouseRotationParams { WareHouseId = warehouseId, OrderBy = Order_By.Id, OrderType = Order_Type.Descending }));
        // An UpTo bound inside the backdated year keeps only older, and a From bound after it
        // keeps only newer.
        Assert.Equal([older.Id], await Ids(new GetWarehouseRotationParams { WareHouseId = warehouseId, UpTo = new DateTime(2020, 6, 1) }));
        Assert.Equal([newer.Id], await Ids(new GetWarehouseRotationParams { WareHouseId = warehouseId, From = new DateTime(2021, 1, 1) }));
        // With ids ascending and one row per page, page 2 returns the second id, so PageNumber
        // counts from 1.
        Assert.Equal([newer.Id], await Ids(new GetWarehouseRotationParams { WareHouseId = warehouseId, OrderBy = Order_By.Id, OrderType = Order_Type.Ascending, PageNumber = 2, PageSize = 1 }));
        // List items carry the warehouse title as well as its id.
        Assert.Equal("store", (await service.GetAsync(new GetWarehouseRotationParams { WareHouseId = warehouseId })).List[0].WarehouseTitle);
    }
}
