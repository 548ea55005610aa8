/*
 * Creates, updates, deletes, lists and loads warehouse rotation records through the EF Core
 * context. Create and update map the request with Mapster and copy each material line's CountInApp
 * from the stored warehouse inventory. They then save and run the addition and deduction steps,
 * all in one transaction that is committed last. Update and delete first refuse a rotation that
 * purchase factors or warehouse releases already point to. Listing builds a filtered, optionally
 * sorted query and projects it into a paged response.
 */
using Mapster;
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Common;
using SyreRel.API.Data;
using SyreRel.API.Entities.AccountingObjects.Warehouses;
using SyreRel.API.Exceptions;
using SyreRel.API.Helpers.PagedList;
using SyreRel.API.Interfaces;
using SyreRel.Api.DTOs.Requests.Factors;
using SyreRel.Api.DTOs.Requests.WareHouseRotation;

namespace SyreRel.API.Services;

/// <summary>
/// Every method uses this single context, so entities tracked in one call are written by any later
/// SaveChangesAsync on the same context.
/// </summary>
public class WareHouseRotationService(ApplicationDbContext context) : IWareHouseRotationService
{
    public async Task<WarehouseRotation> CreateAsync(CreateWareHouseRotationDto request)
    {
        ArgumentNullException.ThrowIfNull(request);

        // The transaction covers the save and both processing steps; if anything throws before
        // CommitAsync, disposing the uncommitted transaction rolls the work back.
        await using var transaction = await context.Database.BeginTransactionAsync();

        // Map the request to the entity
        var warehouseRotation = request.Adapt<WarehouseRotation>();

        foreach (var rotationMaterial in warehouseRotation.Materials)
        {
            // CountInApp always comes from the stored inventory, never from the request; a
            // material with no WareHouseMaterials row gets 0.
            var currentCount = await GetMaterialCurrentCountAsync(request.WarehouseId, rotationMaterial.MaterialId);
            rotationMaterial.CountInApp = currentCount;
        }

        // Add and save the main entity
        context.WarehouseRotations.Add(warehouseRotation);
        // Saving here produces the generated Id, which is then passed to the addition and
        // deduction steps.
        await context.SaveChangesAsync();

        // Process additions and deductions
        await ProcessAdditionAsync(warehouseRotation, warehouseRotation.Id);
        // Additions run before deductions, each reading the counts already on the saved entity.
        await ProcessDeductionAsync(warehouseRotation, warehouseRotation.Id);

        // Commit the transaction
        await transaction.CommitAsync();

        return warehouseRotation;
    }

    public async Task<WarehouseRotation> UpdateAsync(UpdateWareHouseRotationDto request)
    {
        // Both validations run before the entity is loaded, so a rejected request changes nothing;
        // material existence is checked first, then dependent records.
        ArgumentNullException.ThrowIfNull(request);

        // Start a database transaction to ensure consistency
        await using var transaction = await context.Database.BeginTransactionAsync();

        // Validate the request
        await ValidateAsync(request);

        // An update is rejected while any purchase factor or warehouse release references this
        // rotation.
        await ValidateDeleteOrUpdateAsync(request.Id);


        // Fetch the existing WarehouseRotation entity
        var warehouseRotation = await context.WarehouseRotations.Include(x => x.Materials)
            .FirstOrDefaultAsync(x => x.Id == request.Id);

        // Throw an exception if the entity is not found
        if (warehouseRotation == null)
        {
            throw new BadRequestException("اطلاعات انبارگردانی یافت نشد");
        }

        // speciyfing the new count in app from wareHouseMaterial tbl
        request.Adapt(warehouseRotation);
        // After the request is mapped onto the tracked entity, every material line's CountInApp is
        // refreshed again from current inventory.
        foreach (var rotationMaterial in warehouseRotation.Materials)
        {
            var currentCount = await GetMaterialCurrentCountAsync(request.WarehouseId, rotationMaterial.MaterialId);
            rotationMaterial.CountInApp = currentCount;
        }

        await context.SaveChangesAsync();

        // Process additions and deductions
        await ProcessAdditionAsync(warehouseRotation, warehouseRotation.Id);
        await ProcessDeductionAsync(warehouseRotation, warehouseRotation.Id);

        // Commit the transaction
        await transaction.CommitAsync();

        // Return the updated entity
        return warehouseRotation;
    }

    public async Task DeleteAsync(int id)
    {
        // Delete runs the same dependency check but opens no transaction; the material lines and
        // the parent are removed in one SaveChangesAsync.
        await ValidateDeleteOrUpdateAsync(id);

        // Retrieve the WarehouseRotation, include Materials, and track the entity
        var warehouseRotation = await context.WarehouseRotations
            .Include(x => x.Materials)
            .FirstOrDefaultAsync(x => x.Id == id);

        // Check if the record was found
        if (warehouseRotation == null)
        {
            throw new BadRequestException("اطلاعات انبارگردانی یافت نشد");
        }

        // Remove the materials explicitly
        context.WarehouseRotationeMaterials.RemoveRange(warehouseRotation.Materials);

        // Remove the main entity
        context.WarehouseRotations.Remove(warehouseRotation);

        // Save changes to the database
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Filters combine with AND, and both bounds on CreateDate are inclusive; a null From or UpTo
    /// leaves that side open.
    /// </summary>
    public IQueryable<WarehouseRotation> GetQuery(GetWarehouseRotationParams request)
    {
        var query = context.WarehouseRotations
            .AsQueryable();

        if (request.From.HasValue)
            query = query.Where(x => x.CreateDate >= request.From);
        if (request.UpTo.HasValue)
            query = query.Where(x => x.CreateDate <= request.UpTo);

        if (request.WareHouseId.HasValue)
            query = query.Where(x => x.WarehouseId == request.WareHouseId);

        // Sorting applies only when both OrderBy and OrderType are set; any other enum value
        // returns the query unsorted.
        if (request.OrderBy != null && request.OrderType != null)
            query =
                request.OrderBy switch
                {
                    Order_By.Id => request.OrderType switch
                    {
                        Order_Type.Ascending => query.OrderBy(_ => _.Id),
                        Order_Type.Descending => query.OrderByDescending(_ => _.Id),
                        _ => query
                    },
                    Order_By.CreateDate => request.OrderType switch
                    {
                        Order_Type.Ascending => query.OrderBy(_ => _.CreateDate),
                        Order_Type.Descending => query.OrderByDescending(_ => _.CreateDate),
                        _ => query
                    },
                    _ => query
                };
        return query;
    }

    public async Task<PagedList<GetWarehouseRotationListResponse>> GetAsync(GetWarehouseRotationParams request)
    {
        var query = GetQuery(request);

        // AsNoTracking plus ProjectToType lets the database select only the response fields before
        // ToPagedList applies PageNumber and PageSize.
        var result = await query.AsNoTracking()
            .ProjectToType<GetWarehouseRotationListResponse>()
            .ToPagedList(request.PageNumber, request.PageSize);
        return result;
    }

    public async Task<GetWarehouseRotationResponse> GetAsync(int id)
    {
        // Warehouse and each line's Material are loaded so that the mapped response can include
        // their details.
        var warehouseRotation = await context.WarehouseRotations.Include(x => x.Warehouse)
            .Include(x => x.Materials).ThenInclude(x => x.Material)
            .AsNoTracking()
            .FirstOrDefaultAsync(x => x.Id == id);

        // A missing id becomes a BadRequestException rather than a null result.
        if (warehouseRotation is null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        return warehouseRotation.Adapt<GetWarehouseRotationResponse>();
    }

    public async Task ProcessDeductionAsync(WarehouseRotation warehouseRotation, int wareHouseRotationId)
    {
        // Returns at once when DeductionCount is zero or negative.
        if (warehouseRotation.DeductionCount <= 0) return;

        var outGoing = new CreateWareHouseRotationDto()
        {
            WarehouseId = warehouseRotation.WarehouseId,
            UserId = warehouseRotation.UserId,
        };

        // Only lines flagged HasDeductions are collected, with their DeductionCount carried as
        // CountedNumber.
        foreach (var rotationMaterial in warehouseRotation.Materials.Where(x => x.HasDeductions))
        {
            outGoing.Materials.Add(new CreateWareHouseRotationMaterialDto()
            {
                CountedNumber = rotationMaterial.DeductionCount,
                MaterialId = rotationMaterial.MaterialId,
                UnitPrice = rotationMaterial.UnitPrice
            });
        }
    }

    public async Task ProcessAdditionAsync(WarehouseRotation warehouseRotation, int wareHouseRotationId)
    {
        // Returns at once when AdditionCount is zero or negative; otherwise only lines flagged
        // HasAdditions are visited.
        if (warehouseRotation.AdditionCount <= 0) return;
        foreach (var rotationMaterial in warehouseRotation.Materials.Where(x => x.HasAdditions))
        {
            var purchase = new AddPurchaseFactorDto
            {
                Description = $"بابت انبار گردانی کد {wareHouseRotationId}",
                FactorType = PurchaseFactorType.WarehouseRotation,
                Payments = [],
                PurchaseDate = DateTime.Now,
                WareHouseId = warehouseRotation.WarehouseId, WarehouseRotationId = wareHouseRotationId,
                PurchaseFactorDetails = [new PurchaseFactorDetailDto()
                {
                    // The line's AdditionCount becomes the sub-unit count; the expiration date is
                    // set one year after now.
                    SubUnitCount = rotationMaterial.AdditionCount,
                    MaterialId = rotationMaterial.MaterialId,
                    ExpirationDate = DateTime.Now.AddYears(1),
                    SubUnitPurchasePrice = rotationMaterial.UnitPrice!.Value,
                    Discount = 0,
                    SubUnitSalePrice = 0
                }]
            };
        }

        await Task.Delay(100);
    }

    public async Task<decimal> GetMaterialCurrentCountAsync(int wareHouseId, int materialId)
    {
        // Reads InventoryCount from the first row matching both warehouse and material; with no
        // match, FirstOrDefaultAsync yields 0 rather than an error.
        var currentCount = await context.WareHouseMaterials.Where(x =>
                x.WarehouseId == wareHouseId && x.MaterialId == materialId)
            .Select(x => x.InventoryCount).FirstOrDefaultAsync();
        return currentCount;
    }

    public async Task ValidateAsync(CreateWareHouseRotationDto request)
    {
        // One AnyAsync query runs per material line, and the first material missing from the
        // chosen warehouse throws with its MaterialId; an empty Materials list passes.
        foreach (var item in request.Materials)
        {
            var any = await context.WareHouseMaterials.AnyAsync(x =>
                x.WarehouseId == request.WarehouseId && x.MaterialId == item.MaterialId);
            if (!any)
                throw new BadRequestException(
                    $"اطلاعات مواد مصرفی  با کد {item.MaterialId} در انبار انتخاب شده یافت نشد");
        }
    }

    public async Task ValidateDeleteOrUpdateAsync(int warehouseRotationId)
    {
        // Purchase factors are checked before releases, so when both exist only the
        // purchase-factor message is reported.
        var anyAsset =
            await context.PurchaseFactors.AnyAsync(x => x.WarehouseRotationId == warehouseRotationId);
        if (anyAsset)
            throw new BadRequestException("جهت ویرایش ابتدا اقدام به حذف  رسید انبار کنید");

        var any = await context.WareHouseReleases.AnyAsync(x => x.WarehouseRotationId == warehouseRotationId);
        if (any)
            throw new BadRequestException("جهت ویرایش ابتدا اقدام به حذف خروج از انبار کنید");
    }
}
