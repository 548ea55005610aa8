/*
 * Integration tests for the warehouse service: warehouse create, list, read, update and delete;
 * refusal to delete a warehouse that other rows reference; stock increases and decreases with
 * their transaction log and rollback; department-wide draws and inquiries; and the order-limit
 * query. Services come from a ScopeFor(1) scope, and states the service can't produce are written
 * through factory.WithContext. Material is public and static because the rotation tests use it to
 * create their materials. Tests that count or filter by clinic or department take a fresh id from
 * ApiFactory.NewAppId, while the others use clinic 1.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using SyreRel.Api.Interfaces;
using SyreRel.API.Common;
using SyreRel.API.DTOs.Requests.Material;
using SyreRel.API.DTOs.Requests.WareHouse;
using SyreRel.API.Entities.AccountingObjects.Materials;
using SyreRel.API.Entities.AccountingObjects.Warehouses;
using SyreRel.API.Exceptions;

namespace SyreRel.API.Tests;

[Collection(ApiCollection.Name)]
public class WarehouseTests(ApiFactory factory)
{
    /// <summary>
    /// A material with its own unit type, put in through the context.
    /// </summary>
    public static Task<int> Material(ApiFactory factory, string name = "gauze", long? salePrice = null, int? clinicId = null) => factory.WithContext(async c =>
    {
        // Each call also creates a new unit type titled "box" for the material. SaveChangesAsync
        // fills in material.Id, which the method then returns.
        var material = new Material { Name = name, SalePrice = salePrice, ClinicId = clinicId, MaterialUnitType = new MaterialUnitType { Title = "box" } };
        c.Add(material);
        await c.SaveChangesAsync();
        return material.Id;
    });

    /// <summary>
    /// This helper wraps a warehouse, a material and an amount into the SubUnitCount request used
    /// by both increase and decrease.
    /// </summary>
    private static UpdateMaterialInventoryCountDto Stock(int warehouseId, int materialId, decimal count) =>
        new() { WareHouseId = warehouseId, MaterialId = materialId, SubUnitCount = count };

    [Fact]
    public async Task Warehouses_are_added_listed_read_updated_and_deleted()
    {
        // A fresh clinic id makes the count of two cover only the warehouses added here.
        var clinicId = ApiFactory.NewAppId();
        using var scope = factory.ScopeFor(1);
        var service = scope.ServiceProvider.GetRequiredService<IWarehouseService>();

        var main = await service.AddAsync(new CreateWareHouseDto { Title = "Main store", Comment = "c", ClinicId = clinicId });
        await service.AddAsync(new CreateWareHouseDto { Title = "Pharmacy", Comment = "c", ClinicId = clinicId });

        Assert.Equal(2, (await service.GetAsync(new GetWareHouseParams { ClinicId = clinicId })).Count());
        Assert.Equal("Main store", Assert.Single(await service.GetAsync(new GetWareHouseParams { ClinicId = clinicId, Name = "Main" })).Title);
        // A Name with no ClinicId is refused: GetAsync throws instead of searching every clinic.
        var error = await Assert.ThrowsAsync<BadRequestException>(() => service.GetAsync(new GetWareHouseParams { Name = "Main" }));
        Assert.Equal("ارسال حداقل یک پارامتر الزامی می باشد", error.Message);

        await service.UpdateAsync(new EditWareHouseDto { Id = main.Id, Title = "Central store", Comment = "c", ClinicId = clinicId });
        Assert.Equal("Central store", (await service.GetByIdAsync(main.Id))!.Title);

        await service.DeleteAsync(main.Id);
        // After deletion, GetByIdAsync throws a BadRequestException rather than returning null.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetByIdAsync(main.Id));
    }

    [Fact]
    public async Task A_warehouse_used_by_a_transfer_or_factor_is_kept()
    {
        using var scope = factory.ScopeFor(1);
        var service = scope.ServiceProvider.GetRequiredService<IWarehouseService>();
        var source = await service.AddAsync(new CreateWareHouseDto { Title = "a", Comment = "c", ClinicId = 1 });
        var destination = await service.AddAsync(new CreateWareHouseDto { Title = "b", Comment = "c", ClinicId = 1 });
        var withFactor = await service.AddAsync(new CreateWareHouseDto { Title = "c", Comment = "c", ClinicId = 1 });
        await factory.WithContext(async c =>
        {
            // The transfer references both source and destination, so one row blocks two
            // warehouses, and the factor blocks the third.
            c.Add(new WarehouseTransfer { SourceWareHouseId = source.Id, DestinationWareHouseId = destination.Id });
            c.Add(new PurchaseFactor { WareHouseId = withFactor.Id });
            return await c.SaveChangesAsync();
        });

        // All three warehouses are refused with the same message, whichever kind of row references
        // them.
        foreach (var id in new[] { source.Id, destination.Id, withFactor.Id })
        {
            var error = await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(id));
            Assert.Equal("اطلاعات  این انبار در برنامه استفاده شده است و قابل حذف نمی باشد", error.Message);
        }
    }

    [Fact]
    public async Task Stock_moves_are_logged_checked_and_rolled_back()
    {
        using var scope = factory.ScopeFor(1);
        var service = scope.ServiceProvider.GetRequiredService<IWarehouseService>();
        var warehouse = await service.AddAsync(new CreateWareHouseDto { Title = "a", Comment = "c", ClinicId = 1 });
        var materialId = await Material(factory);

        await service.IncreaseMaterialInventoryCountAsync(Stock(warehouse.Id, materialId, 10));
        // Taking 11 out of 10 is refused, and the stock stays at 10 for the steps below.
        var error = await Assert.ThrowsAsync<BadRequestException>(() => service.DecreaseMaterialInventoryCountAsync(Stock(warehouse.Id, materialId, 11)));
        Assert.Equal("موجودی کالا کافی نمی باشد", error.Message);
        // ReceptionId 77 tags this outgoing move so that the rollback below can find it.
        var reception = Stock(warehouse.Id, materialId, 4);
        reception.ReceptionId = 77;
        await service.DecreaseMaterialInventoryCountAsync(reception);

        Assert.Equal(6, await service.InventoryInquiryByWareHouseAsync(materialId, warehouse.Id));
        var log = await factory.WithContext(c => c.WarehouseTransactions.Where(x => x.MaterialId == materialId).OrderBy(x => x.Id)
            .Select(x => new { x.TransactionType, x.Count, x.CurrentInventory }).ToListAsync());
        // Each move logs its amount and the stock after it: 10 in leaves 10, then 4 out leaves 6.
        Assert.Equal([(WareHouseTransactionType.Incoming, 10m, 10m), (WareHouseTransactionType.Outgoing, 4m, 6m)],
            log.Select(x => (x.TransactionType, x.Count, x.CurrentInventory)));

        // The rollback, keyed by material and ReceptionId, restores 10 and removes the outgoing
        // log row instead of adding a reversing row.
        await service.RollBackWareHouseOperationAsync(new RollbackWarehouseOperationDto { MaterialId = materialId, ReceptionId = 77 });
        Assert.Equal(10, await service.InventoryInquiryByWareHouseAsync(materialId, warehouse.Id));
        Assert.Equal([WareHouseTransactionType.Incoming], await factory.WithContext(c => c.WarehouseTransactions.Where(x => x.MaterialId == materialId).Select(x => x.TransactionType).ToListAsync()));
    }

    [Fact]
    public async Task Department_stock_is_drawn_across_its_warehouses_and_inquired()
    {
        var departmentId = ApiFactory.NewAppId();
        using var scope = factory.ScopeFor(1);
        var service = scope.ServiceProvider.GetRequiredService<IWarehouseService>();
        var first = await service.AddAsync(new CreateWareHouseDto { Title = "a", Comment = "c", DepartmentId = departmentId });
        var second = await service.AddAsync(new CreateWareHouseDto { Title = "b", Comment = "c", DepartmentId = departmentId });
        // This warehouse sits in the next department id, outside the draw and the department
        // inquiry.
        var elsewhere = await service.AddAsync(new CreateWareHouseDto { Title = "c", Comment = "c", DepartmentId = departmentId + 1 });
        var materialId = await Material(factory);
        await service.IncreaseMaterialInventoryCountAsync(Stock(first.Id, materialId, 3));
        await service.IncreaseMaterialInventoryCountAsync(Stock(second.Id, materialId, 5));
        await service.IncreaseMaterialInventoryCountAsync(Stock(elsewhere.Id, materialId, 4));

        // The department total is 3 + 5 = 8, and with no warehouse given the total across centers
        // is 12. Passing elsewhere.Id narrows that total to its 4.
        Assert.Equal(8, await service.InventoryInquiryByDepartmentAsync(materialId, departmentId));
        Assert.Equal(12, await service.InventoryInquiryByCentersAsync(materialId));
        Assert.Equal(4, await service.InventoryInquiryByCentersAsync(materialId, elsewhere.Id));

        // Drawing 6 across the department empties first (3) and takes the remaining 3 from second,
        // which leaves 2 there. The test expects first to be drained before second.
        await service.DecreaseMaterialInventoryCountByDepartmentAsync(new UpdateMaterialInventoryCountByDepartmentDto { MaterialId = materialId, DepartmentId = departmentId, Count = 6 });
        Assert.Equal(0, await service.InventoryInquiryByWareHouseAsync(materialId, first.Id));
        Assert.Equal(2, await service.InventoryInquiryByWareHouseAsync(materialId, second.Id));
        // Only 2 are left in the department, so a draw of 3 is refused with a message that names
        // the material, here the default name gauze.
        var error = await Assert.ThrowsAsync<BadRequestException>(() => service.DecreaseMaterialInventoryCountByDepartmentAsync(
            new UpdateMaterialInventoryCountByDepartmentDto { MaterialId = materialId, DepartmentId = departmentId, Count = 3 }));
        Assert.Equal("موجودی مواد مصرفی gauze کافی نمی باشد ", error.Message);
    }

    [Fact]
    public async Task Order_limit_answers_the_rows_at_or_under_their_limit()
    {
        var clinicId = ApiFactory.NewAppId();
        using var scope = factory.ScopeFor(1);
        var service = scope.ServiceProvider.GetRequiredService<IWarehouseService>();
        var low = await service.AddAsync(new CreateWareHouseDto { Title = "a", Comment = "c", ClinicId = clinicId });
        var high = await service.AddAsync(new CreateWareHouseDto { Title = "b", Comment = "c", ClinicId = clinicId });
        var materialId = await Material(factory);
        await service.IncreaseMaterialInventoryCountAsync(Stock(low.Id, materialId, 5));
        await service.IncreaseMaterialInventoryCountAsync(Stock(high.Id, materialId, 50));
        // Both rows get OrderLimit 5 directly, since the test sets the limit through the context
        // rather than the service.
        await factory.WithContext(c => c.WareHouseMaterials.Where(x => x.MaterialId == materialId).ExecuteUpdateAsync(s => s.SetProperty(x => x.OrderLimit, 5)));

        var rows = await service.WareHousesReachedOrderLimitAsync(materialId, clinicId, null);

        var lowRow = await factory.WithContext(c => c.WareHouseMaterials.Where(x => x.WarehouseId == low.Id).Select(x => x.Id).SingleAsync());
        // The low row sits exactly at its limit (5) and is returned, while the high row at 50 is
        // not. The result holds warehouse-material row ids, not warehouse ids.
        Assert.Equal([lowRow], rows);
    }
}
