/*
 * Manages consumable materials and their per-warehouse stock records through an Entity Framework
 * context, with Mapster mapping between request DTOs, entities and responses. Writes run the
 * shared validation first, then load or add the entity and save within the same call. Reads filter
 * by clinic and office or by warehouse or department, and some enrich each result with inventory
 * from the warehouse service or with sale prices and purchase expiry dates. Lookups that find
 * nothing raise BadRequestException instead of returning null.
 */
using Mapster;
using Microsoft.EntityFrameworkCore;
using SyreRel.Api.DTOs;
using SyreRel.API.DTOs.Requests.Material;
using SyreRel.Api.DTOs.Requests.Material;
using SyreRel.API.Entities.AccountingObjects.Materials;
using SyreRel.API.Exceptions;
using SyreRel.API.Helpers.PagedList;
using SyreRel.API.Interfaces;
using SyreRel.Api.Interfaces;
using SyreRel.API.DTOs.Responses.Material;
using SyreRel.API.Data;
using SyreRel.API.Extensions;
using SyreRel.API.Entities.AccountingObjects.Warehouses;
using SyreRel.API.Helpers;

namespace SyreRel.API.Services;
public class MaterialService : IMaterialService
{
    private readonly ApplicationDbContext _context;
    /// <summary>
    /// Supplies per-material inventory totals when the material list is built.
    /// </summary>
    private readonly IWarehouseService _warehouseService;

    public MaterialService(
        ApplicationDbContext context,
        IWarehouseService warehouseService,
        IAccountDocumentService syreRelService)
    {
        _context = context;
        _warehouseService = warehouseService;
    }

    /// <summary>
    /// Validation runs before mapping, so an invalid group, unit or picture raises an error before
    /// anything is added to the context.
    /// </summary>
    public async Task<Material> AddAsync(CreateMaterialDto request)
    {
        await ValidateMaterialInfo(request);

        var material = request.Adapt<Material>();

        // When a custom id is given, one MaterialCustomId scoped to the request's office and
        // clinic is attached, so it is inserted by the same SaveChangesAsync as the material.
        if (request.CustomId is not null)
        {
            material.CustomIds = new List<MaterialCustomId> {
                new()
                {
                    CustomId =  request.CustomId.Value ,
                    OfficeId = request.OfficeId , 
                    ClinicId = request.ClinicId ,
                }
            };
        }
        
        _context.Materials.Add(material);
        await _context.SaveChangesAsync();

        return material;
    }

    public async Task UpdateAsync(UpdateMaterialDto request)
    {
        // UpdateMaterialDto is accepted where CreateMaterialDto is expected, so updates pass the
        // same group, unit and picture checks as creation.
        await ValidateMaterialInfo(request);

        var material = await _context.Materials
            .FirstOrDefaultAsync(x => x.Id == request.Id)
            ?? throw new BadRequestException("اطلاعات مواد مصرفی یافت نشد");

        // Mapping onto the tracked entity copies the request values into it, so SaveChangesAsync
        // writes them without an explicit Update call.
        request.Adapt(material);
        await _context.SaveChangesAsync();
    }

    public async Task<IQueryable<MaterialsResponse>> GetMaterialsAsync(GetMaterialsRequestDto model)
    {
        var query = _context.Materials
            .Include(x => x.MaterialGroup)
            .Where(x => x.ClinicId == model.ClinicId && x.OfficeId == model.OfficeId)
            .AsQueryable();

        // A blank or whitespace name applies no name filter; otherwise the name must contain it as
        // a substring.
        if (!string.IsNullOrWhiteSpace(model.name))
        {
            query = query.Where(x => x.Name.Contains(model.name));
        }

        var entities = await query.AsNoTracking().ToListAsync(); 

        // The result is an in-memory list wrapped as IQueryable, so the counts set in the loop
        // below stay on the same objects the caller enumerates.
        var result = entities.Adapt<List<MaterialsResponse>>().AsQueryable();

        foreach (var material in result)
        {
            // One awaited warehouse-service call per material, run one after another.
            material.InventoryCount = await _warehouseService.InventoryInquiryByCentersAsync(material.Id);
        }

        return result;
    }

    public async Task<MaterialResponse> GetMaterialAsync(int id)
    {
        var entity = await _context.Materials
            .Include(x => x.MaterialGroup)
            .FirstOrDefaultAsync(x => x.Id == id)
                     ?? throw new BadRequestException("اطلاعات مواد مصرفی یافت نشد");

        MaterialResponse? result = entity!.Adapt<MaterialResponse>();
        return result;
    }

    public async Task UpdateOrderLimitAsync(UpdateCenterOrderLimit updateCenterOrderLimit)
    {
        // Order limits are kept per warehouse and material pair, so the row must already exist for
        // that warehouse.
        var centerMaterial = await _context.WareHouseMaterials.FirstOrDefaultAsync(x =>
           x.WarehouseId == updateCenterOrderLimit.WareHouseId && x.MaterialId == updateCenterOrderLimit.MaterialId)
                             ?? throw new BadRequestException("این کالا در این انبار ثبت نشده است");

        centerMaterial.OrderLimit = updateCenterOrderLimit.OrderLimit;

        await _context.SaveChangesAsync();
    }

    public async Task DeleteAsync(int id)
    {
        // Insurance amounts are loaded with the material so the usage check below sees them.
        var material = await _context.Materials
            .Include(x => x.MaterialInsuranceAmounts)
            .FirstOrDefaultAsync(x => x.Id == id)
            ?? throw new BadRequestException("اطلاعات مواد مصرفی یافت نشد");

        // A material referenced by any insurance amount cannot be deleted.
        if (material.MaterialInsuranceAmounts.Any())
        {
            throw new BadRequestException("اطلاعات این مواد مصرفی در برنامه استفاده شده است و قابل حذف نمی باشد");
        }

        _context.Materials.Remove(material);
        await _context.SaveChangesAsync();
    }

    private async Task ValidateMaterialInfo(CreateMaterialDto request)
    {
        var isMaterialGroupValid = await _context.MaterialGroups.AnyAsync(x => x.Id == request.MaterialGroupId);
        if (!isMaterialGroupValid)
        {
            throw new BadRequestException("کد گروه صحیح نمی باشد");
        }

        var isMaterialUnitTypeValid = await _context.MaterialUnitTypes.AnyAsync(x => x.Id == request.MaterialUnitTypeId);
        if (!isMaterialUnitTypeValid)
        {
            throw new BadRequestException("کد واحد اصلی صحیح نمی باشد");
        }

        // The sub-unit is checked only when it is set and differs from the main unit; a sub-unit
        // equal to the main unit is accepted as is.
        if (request.SubUnitTypeId is not null && request.SubUnitTypeId != request.MaterialUnitTypeId)
        {
            var subUnit = await _context.MaterialUnitTypes.AnyAsync(x => x.Id == request.SubUnitTypeId);

            if (!subUnit)
            {
                throw new BadRequestException("کد واحد فرعی صحیح نمی باشد");
            }

            // The sub-unit must name the main unit as its parent, e.g. main unit 3 with sub-unit 7
            // passes only if unit 7 has ParentId 3.
            var isValidSubUnitId = await _context.MaterialUnitTypes.AnyAsync(x => x.Id == request.SubUnitTypeId && x.ParentId == request.MaterialUnitTypeId);

            if (!isValidSubUnitId)
            {
                throw new BadRequestException("واحد فرعی انتخاب شده با  واحد اصلی مطابقت ندارد");
            }
        }

        // The picture is optional; only a non-blank value must be valid base64.
        if (!string.IsNullOrWhiteSpace(request.Picture) && !request.Picture.IsValidBase64())
        {
            throw new BadRequestException("تصویر ارسال شده معتبر نمی باشد");
        }
    }

    /// <summary>
    /// Returns an unexecuted query so callers can add tracking options and paging.
    /// </summary>
    public IQueryable<WareHouseMaterials> GetQuery(GetWareHouseMaterialsParams request)
    {
        var query = _context.WareHouseMaterials
            .Include(x => x.Warehouse)
            .Include(x => x.Material)
            .ThenInclude(x => x.MaterialGroup)
            .Include(x => x.Material.MaterialUnitType)
            .Include(x => x.Material.SubUnitType)
            .Where(x => x.Warehouse.WareHouseTransactions.Any(m => m.MaterialId == x.MaterialId) && x.WarehouseId == request.WareHouseId);

        if (!string.IsNullOrWhiteSpace(request.Name))
        {
            query = query.Where(x => x.Material.Name.Contains(request.Name));
        }
        if (request.MaterialId != null)
        {
            query = query.Where(x => x.MaterialId == request.MaterialId);
        }
        return query;
    }

    public async Task<PagedList<GetWareHouseMaterialResponse>> GetWareHouseMaterials(GetWareHouseMaterialsParams request)
    {
        var query = GetQuery(request);

        // Every matching row is loaded and paging happens in memory, so the total count below
        // covers the whole filtered set.
        var allItems = await query.AsNoTracking().ToListAsync();

        // PageNumber and PageSize must both be set, since reading Value on a null throws; with
        // PageNumber 3 and PageSize 10 the rows skipped are 20 and up to 10 are taken.
        var items = allItems.Skip((request.PageNumber!.Value - 1) * request.PageSize!.Value).Take(request.PageSize.Value).ToList();

        var result = items.Adapt<List<GetWareHouseMaterialResponse>>();

        foreach (var item in result)
        {
            // The price lookup throws when the material is not registered for the request's clinic
            // and office, which fails the whole page.
            item.SalePrice = await GetMaterialPriceAsync(new GetMaterialPriceDto
            {
                MaterialId = item.MaterialId,
                ClinicId = request.ClinicId,
                OfficeId = request.OfficeId,
            });
            // Expiry dates come from every purchase detail of the material, narrowed only by the
            // optional From and UpTo bounds, both inclusive.
            var purchaseDetails = _context.PurchaseFactorDetails.Where(x => x.MaterialId == item.MaterialId);

            if (request.From != null)
            {
                purchaseDetails = purchaseDetails.Where(x => x.ExpirationDate >= request.From.Value);
            }
            if (request.UpTo != null)
            {
                purchaseDetails = purchaseDetails.Where(x => x.ExpirationDate <= request.UpTo.Value);
            }

            item.ExpireDates = await purchaseDetails.Select(x => x.ExpirationDate).ToListAsync();
        }
        var count = allItems.Count;
        // With 25 rows and page size 10, 2.5 rounds up to 3 pages.
        var totalPageCount = (int)Math.Ceiling((double)count / request.PageSize!.Value);
        return new PagedList<GetWareHouseMaterialResponse>
        {
            List = result,
            Pagination = new PagedListInfo
            {
                PageNumber = request.PageNumber!.Value,
                PageSize = request.PageSize,
                TotalCount = count,
                TotalPages = totalPageCount,
            }
        };
    }
    public async Task<IEnumerable<GetDepartmentMaterialResponse>> GetDepartmentMaterials(GetDepartmentMaterialsParams model)
    {
        var query = _context.WareHouseMaterials
            .Include(x => x.Material)
            .ThenInclude(x => x.MaterialGroup)
            .Where(x => x.Warehouse.DepartmentId == model.DepartmentId);

        if (!string.IsNullOrWhiteSpace(model.Name))
        {
            query = query.Where(x => x.Material.Name.Contains(model.Name));
        }

        // Rows cover all warehouses of the department, so one material can appear several times.
        var all = await query.AsNoTracking().ToListAsync();

        // The first row per material is kept and its count replaced by the total over all rows;
        // e.g. counts 3 and 4 in two warehouses give one item with 7. The rows are untracked, so
        // this change is never saved.
        var items = all.DistinctBy(x => x.MaterialId).ToList();

        foreach (var item in items)
        {
            item.InventoryCount = all.Where(x => x.MaterialId == item.MaterialId).Sum(x => x.InventoryCount);
        }

        return items.Adapt<IEnumerable<GetDepartmentMaterialResponse>>();
    }

    public async Task<long> GetMaterialPriceAsync(GetMaterialPriceDto dto)
    {
        // The material must belong to the given clinic and office, not just match the id.
        var material = await _context.Materials.FirstOrDefaultAsync(x => x.Id == dto.MaterialId && x.ClinicId == dto.ClinicId && x.OfficeId == dto.OfficeId);

        if (material is null)
        {
            throw new BadRequestException($"اقلام مصرفی با کد {dto.MaterialId} در این مرکز به ثبت نرسیده است");
        }

        return material?.SalePrice ?? default;
    }

    public async Task UpdateMaterialSalePriceAsync(UpdateMaterialPriceDto updateMaterialPriceDto)
    {
        var material = await _context.Materials.FirstOrDefaultAsync(x => x.Id == updateMaterialPriceDto.MaterialId &&
        x.ClinicId == updateMaterialPriceDto.ClinicId && x.OfficeId == updateMaterialPriceDto.OfficeId);

        if (material is null)
        {
            throw new BadRequestException($"اقلام مصرفی با کد {updateMaterialPriceDto.MaterialId} در این مرکز به ثبت نرسیده است");
        }

        // The missing-material check comes first; a zero price is rejected only for an existing
        // material.
        if (updateMaterialPriceDto.SalePrice == default)
        {
            throw new BadRequestException("قیمت نمی تواند برابر با صفر باشد");
        }
        material.SalePrice = updateMaterialPriceDto.SalePrice;

        await _context.SaveChangesAsync();
    }

    public async Task<List<WarehouseMaterialSelectListItemDto>> GetWareHouseMaterialsSelectListAsync(GetWareHouseMaterialsParams model)
    {
        var query = _context.WareHouseMaterials
            .Include(x => x.Material)
            .Where(x => x.WarehouseId == model.WareHouseId);

        if (!string.IsNullOrWhiteSpace(model.Name))
        {
            query = query.Where(x => x.Material.Name.Contains(model.Name));
        }

        // Defaults are page size 50 and page 1; a page number below 1 would give a negative skip,
        // which Math.Max clamps to 0.
        var skip = Math.Max(0, (model.PageSize ?? 50) * ((model.PageNumber ?? 1) - 1));

        var result = await query
            .Select(x => new WarehouseMaterialSelectListItemDto
            {
                Id = x.MaterialId,
                Title = x.Material.Name,
                InventoryCount = x.InventoryCount,
            })
            .Distinct()
            .OrderBy(x => x.Id)
            .Skip(skip)
            .Take(model.PageSize ?? 50)
            .ToListAsync();

        return result;
    }
}
