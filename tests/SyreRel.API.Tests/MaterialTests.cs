/*
 * Drives the material service and the warehouse service against the test database. Materials are
 * created from a seeded group and unit tree, then read, renamed, stocked, listed, priced and
 * deleted. Each refusal is checked by its BadRequestException message. Setup seeds a fresh group,
 * main unit and sub-unit on every call, so a test that calls it twice gets a sub-unit belonging to
 * a different main unit. Warehouse and department pages, order limits, purchase expiry dates and
 * select lists are checked against stock added through IncreaseMaterialInventoryCountAsync.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using SyreRel.Api.DTOs.Requests.Material;
using SyreRel.Api.Interfaces;
using SyreRel.API.DTOs.Requests.Material;
using SyreRel.API.DTOs.Requests.WareHouse;
using SyreRel.API.Entities.AccountingObjects.Materials;
using SyreRel.API.Exceptions;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Tests;

[Collection(ApiCollection.Name)]
public class MaterialTests(ApiFactory factory)
{
    /// <summary>
    /// A group, a main unit and a sub-unit under it.
    /// </summary>
    private Task<(int GroupId, int UnitId, int SubUnitId)> Setup() => factory.WithContext(async c =>
    {
        var group = new MaterialGroup { Title = "consumables" };
        var unit = new MaterialUnitType { Title = "box" };
        // Parent ties the sub-unit to this main unit, and the refusal test's sub-unit check
        // depends on that link.
        var subUnit = new MaterialUnitType { Title = "piece", Parent = unit };
        c.AddRange(group, unit, subUnit);
        await c.SaveChangesAsync();
        // The ids are read after SaveChangesAsync, once the database has assigned them.
        return (group.Id, unit.Id, subUnit.Id);
    });

    /// <summary>
    /// Every material made here is named "syringe" with sale price 300 and custom id 55. Sub-unit,
    /// clinic and picture are optional so that each refusal case can change one field.
    /// </summary>
    private static CreateMaterialDto Create(int groupId, int unitId, int? subUnitId = null, int? clinicId = null, string? picture = null) =>
        new() { Name = "syringe", MaterialGroupId = groupId, MaterialUnitTypeId = unitId, SubUnitTypeId = subUnitId, ClinicId = clinicId, SalePrice = 300, Picture = picture, CustomId = 55 };

    [Fact]
    public async Task Materials_are_added_read_updated_listed_with_stock_and_deleted()
    {
        var clinicId = ApiFactory.NewAppId();
        var (groupId, unitId, subUnitId) = await Setup();
        using var scope = factory.ScopeFor(1);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialService>();
        var warehouses = scope.ServiceProvider.GetRequiredService<IWarehouseService>();

        // The picture travels as base64 text and is stored as the decoded bytes, which the next
        // assertion reads back.
        var material = await service.AddAsync(Create(groupId, unitId, subUnitId, clinicId, Convert.ToBase64String([1, 2, 3])));
        Assert.Equal(new byte[] { 1, 2, 3 }, await factory.WithContext(c => c.Materials.Where(x => x.Id == material.Id).Select(x => x.Picture).SingleAsync()));
        // The custom id is kept in its own MaterialCustomIds row keyed by the material id.
        Assert.Equal(55, await factory.WithContext(c => c.MaterialCustomIds.Where(x => x.MaterialId == material.Id).Select(x => x.CustomId).SingleAsync()));

        var read = await service.GetMaterialAsync(material.Id);
        Assert.Equal(("syringe", "consumables"), (read.Name, read.MaterialGroupTitle));

        // The update sends no sub-unit and no picture; only the new name is asserted afterwards.
        var update = new UpdateMaterialDto { Id = material.Id, Name = "syringe 5ml", MaterialGroupId = groupId, MaterialUnitTypeId = unitId, ClinicId = clinicId, SalePrice = 300 };
        await service.UpdateAsync(update);
        Assert.Equal("syringe 5ml", (await service.GetMaterialAsync(material.Id)).Name);

        var warehouse = await warehouses.AddAsync(new CreateWareHouseDto { Title = "a", Comment = "c", ClinicId = clinicId });
        await warehouses.IncreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto { WareHouseId = warehouse.Id, MaterialId = material.Id, SubUnitCount = 7 });
        // The term "syringe" still finds the renamed "syringe 5ml", and the unique clinic id keeps
        // other tests' syringes out. Exactly one row comes back, carrying the 7 sub-units just
        // added.
        var listed = Assert.Single((await service.GetMaterialsAsync(new GetMaterialsRequestDto { ClinicId = clinicId, name = "syringe" })).ToList());
        Assert.Equal((material.Id, 7m), (listed.Id, listed.InventoryCount));

        await factory.WithContext(async c =>
        {
            // One insurance amount row referring to the material is enough for deletion to refuse
            // it.
            c.Add(new MaterialInsuranceAmount { MaterialId = material.Id, InsuranceId = 1, InsuranceName = "i", SupplementInsuranceName = "s" });
            return await c.SaveChangesAsync();
        });
        var error = await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(material.Id));
        Assert.Equal("اطلاعات این مواد مصرفی در برنامه استفاده شده است و قابل حذف نمی باشد", error.Message);
        // A second material with nothing referring to it is deleted and is no longer found in
        // Materials.
        var unused = await service.AddAsync(Create(groupId, unitId, clinicId: clinicId));
        await service.DeleteAsync(unused.Id);
        Assert.False(await factory.WithContext(c => c.Materials.AnyAsync(x => x.Id == unused.Id)));
    }

    [Fact]
    public async Task Add_refuses_unknown_groups_foreign_sub_units_and_bad_pictures()
    {
        var (groupId, unitId, _) = await Setup();
        // The second Setup yields a sub-unit whose parent is a main unit other than unitId.
        var (_, _, otherSubUnitId) = await Setup();
        using var scope = factory.ScopeFor(1);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialService>();

        async Task<string> Refusal(CreateMaterialDto request) => (await Assert.ThrowsAsync<BadRequestException>(() => service.AddAsync(request))).Message;

        // Each request carries a single fault: an unknown group id, then a sub-unit from another
        // unit, then a picture that is not valid base64.
        Assert.Equal("کد گروه صحیح نمی باشد", await Refusal(Create(987654, unitId)));
        Assert.Equal("واحد فرعی انتخاب شده با  واحد اصلی مطابقت ندارد", await Refusal(Create(groupId, unitId, otherSubUnitId)));
        Assert.Equal("تصویر ارسال شده معتبر نمی باشد", await Refusal(Create(groupId, unitId, picture: "not base64!")));
    }

    [Fact]
    public async Task Warehouse_pages_department_lists_order_limits_prices_and_select_lists()
    {
        var departmentId = ApiFactory.NewAppId();
        var (groupId, unitId, _) = await Setup();
        using var scope = factory.ScopeFor(1);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialService>();
        var warehouses = scope.ServiceProvider.GetRequiredService<IWarehouseService>();
        var material = await service.AddAsync(Create(groupId, unitId));
        var first = await warehouses.AddAsync(new CreateWareHouseDto { Title = "a", Comment = "c", DepartmentId = departmentId });
        var second = await warehouses.AddAsync(new CreateWareHouseDto { Title = "b", Comment = "c", DepartmentId = departmentId });
        // The material gets 5 and 7 sub-units in two warehouses of the same department, and the
        // department list later sums them to 12.
        await warehouses.IncreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto { WareHouseId = first.Id, MaterialId = material.Id, SubUnitCount = 5 });
        await warehouses.IncreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto { WareHouseId = second.Id, MaterialId = material.Id, SubUnitCount = 7 });
        await factory.WithContext(async c =>
        {
            // A purchase line with an expiry date goes into the first warehouse only, and it
            // surfaces in that warehouse row's ExpireDates.
            c.Add(new PurchaseFactor
            {
                WareHouseId = first.Id,
                PurchaseFactorDetails = [new PurchaseFactorDetail { MaterialId = material.Id, ExpirationDate = new DateTime(2027, 5, 1) }]
            });
            return await c.SaveChangesAsync();
        });

        // The order limit is set per warehouse and material, so the first warehouse's row shows 9.
        await service.UpdateOrderLimitAsync(new UpdateCenterOrderLimit { WareHouseId = first.Id, MaterialId = material.Id, OrderLimit = 9 });
        var page = await service.GetWareHouseMaterials(new GetWareHouseMaterialsParams { WareHouseId = first.Id });
        var row = Assert.Single(page.List);
        Assert.Equal((material.Id, 5m, (int?)9, 300L), (row.MaterialId, row.InventoryCount, row.OrderLimit, row.SalePrice));
        Assert.Equal([new DateTime(2027, 5, 1)], row.ExpireDates);
        Assert.Equal(1, page.Pagination.TotalCount);

        var department = Assert.Single(await service.GetDepartmentMaterials(new GetDepartmentMaterialsParams { DepartmentId = departmentId }));
        Assert.Equal((material.Id, 12m), (department.MaterialId, department.InventoryCount));

        await service.UpdateMaterialSalePriceAsync(new UpdateMaterialPriceDto { MaterialId = material.Id, SalePrice = 450 });
        Assert.Equal(450, await service.GetMaterialPriceAsync(new GetMaterialPriceDto { MaterialId = material.Id }));
        // A zero sale price is refused, and the 450 set just before is the value
        // GetMaterialPriceAsync returned.
        var error = await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateMaterialSalePriceAsync(new UpdateMaterialPriceDto { MaterialId = material.Id, SalePrice = 0 }));
        Assert.Equal("قیمت نمی تواند برابر با صفر باشد", error.Message);

        // The second warehouse's select list carries the material's title and that warehouse's
        // count of 7.
        var item = Assert.Single(await service.GetWareHouseMaterialsSelectListAsync(new GetWareHouseMaterialsParams { WareHouseId = second.Id }));
        Assert.Equal((material.Id, "syringe", 7m), (item.Id, item.Title, item.InventoryCount));

        // A clinic's material on its warehouse's page, priced in that clinic.
        var clinicId = ApiFactory.NewAppId();
        var clinicMaterial = await service.AddAsync(Create(groupId, unitId, clinicId: clinicId));
        var clinicWarehouse = await warehouses.AddAsync(new CreateWareHouseDto { Title = "c", Comment = "c", ClinicId = clinicId });
        await warehouses.IncreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto { WareHouseId = clinicWarehouse.Id, MaterialId = clinicMaterial.Id, SubUnitCount = 2 });
        var clinicRow = Assert.Single((await service.GetWareHouseMaterials(new GetWareHouseMaterialsParams { WareHouseId = clinicWarehouse.Id, ClinicId = clinicId })).List);
        // The clinic warehouse's page shows the clinic material with its 2 sub-units and sale
        // price 300.
        Assert.Equal((clinicMaterial.Id, 2m, 300L), (clinicRow.MaterialId, clinicRow.InventoryCount, clinicRow.SalePrice));
    }
}
