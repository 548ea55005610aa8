/*
 * Exercises the material insurance amount service through a service scope from the shared factory.
 * Two tests compute how a material's price for a count splits between base insurance, supplement
 * insurance and the patient. A third seeds insurance rows directly in the database and checks each
 * list filter, the price and stock columns, and the ordering by usage count. Unique ids from
 * ApiFactory.NewAppId and Guid-based names keep rows left by other tests out of each query.
 */
using Microsoft.Extensions.DependencyInjection;
using SyreRel.Api.DTOs.Requests.MaterialInsuranceAmount;
using SyreRel.Api.Interfaces;
using SyreRel.API.Common;
using SyreRel.API.DTOs.Requests.Material;
using SyreRel.API.DTOs.Requests.WareHouse;
using SyreRel.API.Entities.AccountingObjects.Materials;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Tests;

/// <summary>
/// Putting the class in this xUnit collection shares one ApiFactory instance with the other classes
/// in it and keeps their tests from running in parallel.
/// </summary>
[Collection(ApiCollection.Name)]
public class MaterialInsuranceAmountTests(ApiFactory factory)
{
    [Fact]
    public async Task Price_shares_follow_the_worked_example()
    {
        // The material is priced 1250 in this fresh clinic, and the request names the same clinic.
        var clinicId = ApiFactory.NewAppId();
        var materialId = await WarehouseTests.Material(factory, salePrice: 1250, clinicId: clinicId);
        using var scope = factory.ScopeFor(1);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialInsuranceAmountService>();

        var shares = await service.CalculatePriceAsync(new CalculateMaterialInsuranceAmountDto
        {
            MaterialId = materialId, Count = 3, ClinicId = clinicId,
            PaymentMethod = ComputingDoctorServiceAmountType.PercentageWithFixAmount, InsurancePercent = 70, InsurancePaymentCeiling = 2000,
            SupplementInsurancePaymentMethod = ComputingDoctorServiceAmountType.Percentage, SupplementInsurancePercent = 50
        });

        // Expected values: 3 × 1250 = 3750. Seventy percent of that is 2625, which is above the
        // 2000 ceiling, so base insurance pays 2000. The supplement's 50% of the remaining 1750 is
        // 875, which leaves 875 for the patient.
        Assert.Equal((3750L, 2000L, 875L, 875L), (shares.Price, shares.InsuranceShareAmount, shares.SupplementInsuranceShareAmount, shares.PatientShareAmount));
    }

    [Fact]
    public async Task A_fixed_share_above_the_price_is_capped()
    {
        var materialId = await WarehouseTests.Material(factory, salePrice: 100);
        using var scope = factory.ScopeFor(1);

        var shares = await scope.ServiceProvider.GetRequiredService<IMaterialInsuranceAmountService>().CalculatePriceAsync(new CalculateMaterialInsuranceAmountDto
        {
            MaterialId = materialId, Count = 2, PaymentMethod = ComputingDoctorServiceAmountType.FixAmount, InsuranceFixedAmount = 500,
            SupplementInsurancePaymentMethod = ComputingDoctorServiceAmountType.FixAmount, SupplementInsuranceFixedAmount = 50
        });

        // 2 × 100 = 200. The fixed 500 is cut down to the whole 200, so nothing remains for the
        // fixed 50 supplement or for the patient.
        Assert.Equal((200L, 200L, 0L, 0L), (shares.Price, shares.InsuranceShareAmount, shares.SupplementInsuranceShareAmount, shares.PatientShareAmount));
    }

    [Fact]
    public async Task List_filters_by_insurance_name_warehouse_and_custom_id()
    {
        var insuranceId = ApiFactory.NewAppId();
        // The random suffix makes the name filter match only the materials created here.
        var name = $"bandage {Guid.NewGuid():N}";
        var stocked = await WarehouseTests.Material(factory, name, 40);
        var other = await WarehouseTests.Material(factory, "other " + name, 60);
        await factory.WithContext(async c =>
        {
            c.Add(new MaterialCustomId { MaterialId = stocked, CustomId = 9001 });
            // Only the stocked material gets supplement insurance id 3, so the supplement filter
            // can tell the two rows apart.
            foreach (var (materialId, supplement) in new[] { (stocked, (int?)3), (other, null) })
                c.Add(new MaterialInsuranceAmount { MaterialId = materialId, InsuranceId = insuranceId, InsuranceName = "base", SupplementInsuranceId = supplement, SupplementInsuranceName = supplement is null ? null : "s" });
            return await c.SaveChangesAsync();
        });
        using var scope = factory.ScopeFor(1);
        var warehouses = scope.ServiceProvider.GetRequiredService<IWarehouseService>();
        var warehouse = await warehouses.AddAsync(new CreateWareHouseDto { Title = "a", Comment = "c", ClinicId = 1 });
        // Four sub-units go into this warehouse for the stocked material only, so the warehouse
        // filter keeps just that row, and the row reports this count.
        await warehouses.IncreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto { WareHouseId = warehouse.Id, MaterialId = stocked, SubUnitCount = 4 });
        var service = scope.ServiceProvider.GetRequiredService<IMaterialInsuranceAmountService>();

        // Ids are sorted so the assertions do not depend on the order GetAsync returns them in.
        async Task<int[]> Materials(GetMaterialInsuranceAmountDto dto) => (await service.GetAsync(dto)).Select(x => x.MaterialId).Order().ToArray();

        Assert.Equal(new[] { stocked, other }.Order(), await Materials(new GetMaterialInsuranceAmountDto { InsuranceIds = [insuranceId] }));
        Assert.Equal([stocked], await Materials(new GetMaterialInsuranceAmountDto { InsuranceIds = [insuranceId], SupplementInsuranceIds = [3] }));
        Assert.Equal([other], await Materials(new GetMaterialInsuranceAmountDto { Name = "other " + name }));
        Assert.Equal([stocked], await Materials(new GetMaterialInsuranceAmountDto { InsuranceIds = [insuranceId], WareHouseId = warehouse.Id }));
        Assert.Equal([stocked], await Materials(new GetMaterialInsuranceAmountDto { InsuranceIds = [insuranceId], CustomId = 9001 }));
        var row = Assert.Single(await service.GetAsync(new GetMaterialInsuranceAmountDto { InsuranceIds = [insuranceId], WareHouseId = warehouse.Id }));
        // Price is the material's sale price of 40, and WareHouseInventoryCount is the stock added
        // above.
        Assert.Equal((40L, 4m), (row.Price, row.WareHouseInventoryCount));

        // A clinic's material, priced in the clinic; the row used by two sale lines comes first.
        var clinicId = ApiFactory.NewAppId();
        var clinicMaterial = await WarehouseTests.Material(factory, "clinic " + name, 1750, clinicId);
        var (used, unused) = await factory.WithContext(async c =>
        {
            var (u, n) = (new MaterialInsuranceAmount { MaterialId = clinicMaterial, InsuranceId = clinicId, InsuranceName = "base", SupplementInsuranceName = "s" },
                new MaterialInsuranceAmount { MaterialId = clinicMaterial, InsuranceId = clinicId + 1, InsuranceName = "base", SupplementInsuranceName = "s" });
            // The unused row is added first, so the expected order is not simply the order the
            // rows were added in. Both sale details point at the used row.
            c.AddRange(n, u, new SaleFactor { WareHouseId = warehouse.Id, SaleFactorDetails = [new() { MaterialInsuranceAmount = u }, new() { MaterialInsuranceAmount = u }] });
            await c.SaveChangesAsync();
            return (u.Id, n.Id);
        });
        var rows = (await service.GetAsync(new GetMaterialInsuranceAmountDto { InsuranceIds = [clinicId, clinicId + 1], ClinicId = clinicId })).ToArray();
        // Both rows show the clinic price of 1750. UsagesCount counts the sale details that point
        // at each row: 2 and 0.
        Assert.Equal([(used, 2, 1750L), (unused, 0, 1750L)], rows.Select(x => (x.Id, x.UsagesCount, x.Price)));
    }
}
