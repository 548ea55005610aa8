/*
 * Covers the material unit type service. Unit types form a tree of parents and children that can
 * be renamed, toggled on and off, and deleted only when nothing depends on them. Refusals are
 * checked by their BadRequestException messages.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using SyreRel.Api.DTOs.Requests.MaterialUnitType;
using SyreRel.API.Entities.AccountingObjects.Materials;
using SyreRel.API.Exceptions;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Tests;

[Collection(ApiCollection.Name)]
public class MaterialUnitTests(ApiFactory factory)
{
    [Fact]
    public async Task Unit_types_form_a_tree_are_toggled_updated_and_deleted()
    {
        using var scope = factory.ScopeFor(1);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialUnitService>();
        var title = $"box {Guid.NewGuid()}";

        var root = await service.CreateAsync(new CreateMaterialUnitTypeRequest { Title = title });
        var child = await service.CreateAsync(new CreateMaterialUnitTypeRequest { Title = "piece", ParentId = root.Id, DefaultConversionRate = 10 });
        // A parent id that does not exist is refused.
        var error = await Assert.ThrowsAsync<BadRequestException>(() => service.CreateAsync(new CreateMaterialUnitTypeRequest { Title = "x", ParentId = 987654 }));
        Assert.Equal("کد سرگروه صحیح نمی باشد", error.Message);

        var tree = Assert.Single(await service.GetAsync(), x => x.Id == root.Id);
        Assert.Equal(["piece"], tree.Children.Select(x => x.Title));
        // GetAsync lists only top-level types; the child appears nested under its root, not as an
        // entry of its own.
        Assert.DoesNotContain(await service.GetAsync(), x => x.Id == child.Id);

        await service.UpdateAsync(new UpdateMaterialUnitTypeRequest { Id = child.Id, Title = "pill", ParentId = root.Id });
        Assert.Equal("pill", (await service.GetByIdAsync(child.Id)).Title);
        // Making a unit its own parent is refused with the same message as an unknown parent.
        error = await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateAsync(new UpdateMaterialUnitTypeRequest { Id = child.Id, Title = "pill", ParentId = child.Id }));
        Assert.Equal("کد سرگروه صحیح نمی باشد", error.Message);

        // Toggling hides the child from its root's children in the select list, and a second
        // toggle brings it back.
        await service.ToggleAsync(child.Id);
        Assert.Empty(Assert.Single(await service.GetSelectListAsync(), x => x.Id == root.Id).Children);
        await service.ToggleAsync(child.Id);
        await service.ToggleAsync(root.Id);
        // Toggling the root sets IsDelete rather than removing the row, and the select list then
        // leaves the root out.
        Assert.True((await service.GetByIdAsync(root.Id)).IsDelete);
        Assert.DoesNotContain(await service.GetSelectListAsync(), x => x.Id == root.Id);
        await service.ToggleAsync(root.Id);
        Assert.Contains(await service.GetSelectListAsync(), x => x.Id == root.Id);

        // Deleting a root that still has a child is refused. Once the child is deleted, the root
        // can go, and neither row remains.
        error = await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(root.Id));
        Assert.Equal("ابتدا اقدام به حذف مواردی کنید که این واحد کالا به عنوان گروه اصلی در آن استفاده شده است", error.Message);
        await service.DeleteAsync(child.Id);
        await service.DeleteAsync(root.Id);
        Assert.False(await factory.WithContext(c => c.MaterialUnitTypes.AnyAsync(x => x.Id == root.Id || x.Id == child.Id)));
    }

    [Fact]
    public async Task A_unit_type_used_by_a_material_is_kept()
    {
        var materialId = await WarehouseTests.Material(factory);
        var unitId = await factory.WithContext(c => c.Materials.Where(x => x.Id == materialId).Select(x => x.MaterialUnitTypeId).SingleAsync());
        using var scope = factory.ScopeFor(1);

        // A unit type used as a material's main unit cannot be deleted.
        var error = await Assert.ThrowsAsync<BadRequestException>(() => scope.ServiceProvider.GetRequiredService<IMaterialUnitService>().DeleteAsync(unitId));

        Assert.Equal("اطلاعات این واحد کالا در کدینگ خدمات استفاده شده و قابل حذف نمی باشد", error.Message);
    }
}
