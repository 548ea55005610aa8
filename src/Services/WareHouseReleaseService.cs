/*
 * Records releases of materials from a warehouse and keeps three things in step for each one: the
 * release row with its total cost, the stock decreases made through the warehouse service, and an
 * optional accounting document from the warehouse accounting service. Create and update price the
 * items before touching stock, because pricing fills in missing unit prices that the stock
 * decrease then reads. Update and delete undo earlier stock moves with one rollback call per
 * stored item. Listing builds a filtered, sorted query that is projected and paged.
 */
using Mapster;
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Data;
using SyreRel.Api.DTOs.Requests.Material;
using SyreRel.Api.DTOs.Requests.WareHouseRelease;
using SyreRel.API.DTOs.Requests.WareHouseRelease;
using SyreRel.API.DTOs.Responses.WareHouseRelese;
using SyreRel.API.Entities.AccountingObjects.Warehouses;
using SyreRel.API.Exceptions;
using SyreRel.API.Extensions;
using SyreRel.API.Helpers.PagedList;
using SyreRel.API.Interfaces;
using SyreRel.API.DTOs.Requests.Material;

namespace SyreRel.API.Services;

public class WareHouseReleaseService : IWareHouseReleaseService
{
    private ApplicationDbContext _context;
    private SyreRel.Api.Interfaces.IWarehouseService _warehouseService;
    private IAccountDocumentService _accountDocumentService;
    private SyreRel.Api.Interfaces.IWareHouseAccountDocumentService _wareHouseAccountDocumentService;
    public WareHouseReleaseService(ApplicationDbContext context,SyreRel.Api.Interfaces.IWarehouseService warehouseService, IAccountDocumentService accountDocumentService, SyreRel.Api.Interfaces.IWareHouseAccountDocumentService wareHouseAccService)
    {
        _context = context;
        _warehouseService = warehouseService;
        _accountDocumentService = accountDocumentService;
        _wareHouseAccountDocumentService = wareHouseAccService;
    }

    /// <summary>
    /// Passing useTransaction as false lets a caller that already holds a transaction run this
    /// inside it. When skipAccountDocument is false, a document is still added only if the
    /// accounting service reports automatic creation as on.
    /// </summary>
    public async Task<WareHouseRelease> CreateAsync(AddWareHouseReleaseDto request, bool useTransaction = true, bool skipAccountDocument = false)
    {
        await ValidateAsync(request);

        // If an exception comes before the commit, disposing the transaction rolls it back in EF
        // Core, and that also undoes the first save below.
        await using var transaction = useTransaction ? await _context.Database.BeginTransactionAsync() : null;

        var data = request.Adapt<WareHouseRelease>();

        _context.WareHouseReleases.Add(data);

        // This first save gives the release its generated Id, which the stock decreases and the
        // accounting document below refer to.
        await _context.SaveChangesAsync();

        // محاسبه قیمت کالاهای خروجی
        var materialCost = await CalcMaterialCostForWareHouseReleaseAsync(request.Materials, request.OfficeId,request.ClinicId);
        // Pricing runs before the stock loop because it writes averaged prices into items that had
        // none, so UnitPrice!.Value below reads a filled value. The same request object, with
        // those prices, later goes to the accounting service.
        data.TotalAmount = materialCost;
        
        foreach (var item in request.Materials)
        {
            // Each request item becomes one decrease, counted in sub units and tagged with this
            // release's Id. Rollback later matches on that Id and the material.
            await _warehouseService.DecreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto()
            {
                MaterialId = item.MaterialId,
                WareHouseId = request.WareHouseId,
                SubUnitCount = item.Count,
                WareHouseReleaseId = data.Id,
                UnitPrice = item.UnitPrice!.Value
            }, false,false,false);
        }

        if (!skipAccountDocument)
        {
            var hasAutoAcc = await _wareHouseAccountDocumentService.AutoAddWareHouseReleaseAccountDocumentAsync();
            if (hasAutoAcc)
            {
                //سند حسابداری
                var accountDocumentId =
                    await _wareHouseAccountDocumentService.AddWareHouseReleaseAccountDocumentAsync(request, data.Id);
                data.AccountDocumentId = accountDocumentId;
            }
        }

        // The second save writes TotalAmount and any AccountDocumentId onto the release.
        await _context.SaveChangesAsync();
        
        if(transaction is not null)
        {
            await transaction.CommitAsync();
        }
 
        return data;
    }

    /// <summary>
    /// Replaces the release's stock moves and data in one transaction. A release that has an
    /// accounting document is refused, so the caller must first remove it with
    /// DeleteAccountDocumentAsync.
    /// </summary>
    public async Task UpdateAsync(UpdateWareHouseReleaseDto request)
    {
        await ValidateAsync(request);

        // Items are loaded because the rollback loop walks the old item list.
        var data = await _context.WareHouseReleases.Include(x => x.Items).FirstOrDefaultAsync(x => x.Id == request.Id);
        if (data is null) throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        if(data.AccountDocumentId.HasValue)
            throw new BadRequestException("جهت ویرایش ابتدا اقدام به حذف سند حسابداری مرتبط نمایید");
        
     
        // Update always opens its own transaction and, unlike create, has no switch to skip the
        // accounting document check.
        var transaction = await _context.Database.BeginTransactionAsync();
        try
        {
            //بازگشت عملیات قبلی
            foreach (var item in data.Items.ToList())
            {
                // Old items are reversed before the new ones are decreased, so the stock taken by
                // the old release is back before the new counts are taken.
                await _warehouseService.RollBackWareHouseOperationAsync(
                    new RollbackWarehouseOperationDto
                    {
                        MaterialId = item.MaterialId,
                        WareHouseReleaseId = data.Id
                    });
            }

            // محاسبه قیمت کالاهای خروجی
            var materialCost = await CalcMaterialCostForWareHouseReleaseAsync(request.Materials, request.OfficeId, request.ClinicId);

            // افزودن کالاهای جدید
            foreach (var item in request.Materials.ToList())
            {
                await _warehouseService.DecreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto()
                {
                    MaterialId = item.MaterialId,
                    WareHouseId = request.WareHouseId,
                    SubUnitCount = item.Count,
                    WareHouseReleaseId = data.Id,
                    UnitPrice = item.UnitPrice!.Value
                }, false,false,false);
            }

            // The request is mapped onto the tracked entity only after the stock work, and the
            // total is the cost of the new items, as on create.
            request.Adapt(data);
            data.TotalAmount = materialCost;

            var hasAutoAcc = await _wareHouseAccountDocumentService.AutoAddWareHouseReleaseAccountDocumentAsync();
            if (hasAutoAcc)
            {
                //سند حسابداری
                var accountDocumentId =
                    await _wareHouseAccountDocumentService.AddWareHouseReleaseAccountDocumentAsync(request, data.Id);
                data.AccountDocumentId = accountDocumentId;
            }

            await _context.SaveChangesAsync();
            await transaction.CommitAsync();
        }
        finally
        {
            // Disposing without a commit, as after any exception above, rolls the transaction
            // back.
            await transaction.DisposeAsync();
        }
    }

    /// <summary>
    /// Builds an untracked query over releases with their warehouse, newest first by default, then
    /// narrows it by each filter that is set.
    /// </summary>
    private IQueryable<WareHouseRelease> GetQuery(GetWareHouseReleaseParams request)
    {
        var query = _context.WareHouseReleases
            .Include(x => x.Warehouse)
            .OrderByDescending(x => x.CreateDate)
            .AsNoTracking();

        // From and UpTo are inclusive bounds on CreateDate.
        if (request.From is not null)
            query = query.Where(x => x.CreateDate >= request.From);

        if (request.UpTo is not null)
            query = query.Where(x => x.CreateDate <= request.UpTo);

        if (request.WareHouseId is not null)
            query = query.Where(x => x.WareHouseId == request.WareHouseId);

        if (request.ReleaserId is not null)
            query = query.Where(x => x.ReleaserId == request.ReleaserId);
        
        if (request.ReceiverId is not null)
            query = query.Where(x => x.ReceiverId == request.ReceiverId);


        // Sorting changes only when both OrderBy and OrderType are given. The later OrderBy call
        // then becomes the primary sort in place of CreateDate descending, and any other enum
        // value keeps the default.
        if (request.OrderBy.HasValue && request.OrderType.HasValue)
        {
            switch (request.OrderBy.Value)
            {
                case Common.Order_By.Id:
                    switch (request.OrderType.Value)
                    {
                        case Common.Order_Type.Ascending:
                            query = query.OrderBy(_ => _.Id);
                            break;
                        case Common.Order_Type.Descending:
                            query = query.OrderByDescending(_ => _.Id);
                            break;
                    }

                    break;
                case Common.Order_By.CreateDate:
                    switch (request.OrderType.Value)
                    {
                        case Common.Order_Type.Ascending:
                            query = query.OrderBy(_ => _.CreateDate);
                            break;
                        case Common.Order_Type.Descending:
                            query = query.OrderByDescending(_ => _.CreateDate);
                            break;
                    }

                    break;
            }
        }

        return query;
    }

    public async Task<PagedList<GetWareHouseReleaseResponse>> GetAsync(GetWareHouseReleaseParams request)
    {
        var query = GetQuery(request);
        // ProjectToType maps inside the query, so only the response's fields are selected before
        // paging by number and size.
        var result = await query.ProjectToType<GetWareHouseReleaseResponse>().ToPagedList(request.PageNumber,
            request.PageSize);
        return result;
    }

    public async Task<IEnumerable<GetWareHouseReleaseItemResponse>> GetReleaseDetailsAsync(int wareHouseReleaseId)
    {
        // Items are read from the warehouse transactions tagged with this release Id, with
        // Material included for the mapping. A release with none yields an empty sequence.
        var data = await _context.WarehouseTransactions.Where(x => x.WareHouseReleaseId == wareHouseReleaseId)
            .Include(x => x.Material)
            .AsNoTracking()
            .ToListAsync();
        return data.Adapt<IEnumerable<GetWareHouseReleaseItemResponse>>();
    }

    /// <summary>
    /// Reverses every stock move of the release, removes its accounting document if linked, then
    /// deletes the row. useTransaction works as in CreateAsync.
    /// </summary>
    public async Task DeleteAsync(int id, bool useTransaction = true)
    {
        var data = await _context.WareHouseReleases.Include(x => x.Items).FirstOrDefaultAsync(x => x.Id == id);
        if (data is null) throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        await using var transaction = useTransaction ? await _context.Database.BeginTransactionAsync() : null;

        foreach (var item in data.Items.ToList())
        {
            await _warehouseService.RollBackWareHouseOperationAsync(new RollbackWarehouseOperationDto
            {
                MaterialId = item.MaterialId,
                WareHouseReleaseId = data.Id
            });
        }

        if (data.AccountDocumentId is not null)
        {
            // This method reloads the release by Id, and the context returns the same tracked
            // instance, so the link on data is cleared. Its save runs inside this transaction.
            await DeleteAccountDocumentAsync(data.Id);
        }

        _context.WareHouseReleases.Remove(data);
        await _context.SaveChangesAsync();

        if(transaction is not null)
        {
            await transaction.CommitAsync();
        }
    }

    /// <summary>
    /// Adds an accounting document for an already saved release from its stored items. A release
    /// that already has one is refused.
    /// </summary>
    public async Task<int> CreateAccountDocumentAsync(int wareHouseReleaseId)
    {
        var data = await _context.WareHouseReleases.Include(x => x.Items)
            .FirstOrDefaultAsync(x => x.Id == wareHouseReleaseId);
        if (data is null) throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        if(data.AccountDocumentId.HasValue)
            throw new BadRequestException("برای این مورد قبلا سند ثبت شده است. جهت ثبت مجدد, ابتدا اقدام به حذف سند مرتبط نمایید");
        // The request is rebuilt from the stored items with their saved unit prices. Office,
        // clinic and total are not set in it.
        var accId = await _wareHouseAccountDocumentService.AddWareHouseReleaseAccountDocumentAsync(
            new AddWareHouseReleaseDto
            {
                ReceiverId = data.ReceiverId,
                ReleaserId = data.ReleaserId,
                WareHouseId = data.WareHouseId,
                Materials = data.Items.Select(x => new WareHouseReleaseItemDto
                {
                    Count = x.Count,
                    MaterialId = x.MaterialId,
                    UnitPrice = x.UnitPrice,
                }).ToList()
            }, data.Id);

        data.AccountDocumentId = accId;
        await _context.SaveChangesAsync();
        return accId;
    }

    /// <summary>
    /// Unlike CreateAccountDocumentAsync, this replaces an existing document: the old one is
    /// deleted first, then the service's ForWarehouseRelease variant builds the new one.
    /// </summary>
    public async Task<int> CreateAccountDocumentForWarehouseReleaseAsync(int wareHouseReleaseId)
    {
        var data = await _context.WareHouseReleases.Include(x => x.Items)
            .FirstOrDefaultAsync(x => x.Id == wareHouseReleaseId);
        if (data is null) throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        if(data.AccountDocumentId.HasValue)
            await DeleteAccountDocumentAsync(data.Id);
        var accId = await _wareHouseAccountDocumentService.AddWareHouseReleaseAccountDocumentForWarehouseReleaseAsync(
            new AddWareHouseReleaseDto
            {
                ReceiverId = data.ReceiverId,
                ReleaserId = data.ReleaserId,
                WareHouseId = data.WareHouseId,
                Materials = data.Items.Select(x => new WareHouseReleaseItemDto
                {
                    Count = x.Count,
                    MaterialId = x.MaterialId,
                    UnitPrice = x.UnitPrice,

                }).ToList()
            }, data.Id);

        data.AccountDocumentId = accId;
        await _context.SaveChangesAsync();
        return accId;
    }

    /// <summary>
    /// Deletes the linked document through the account document service, then clears the link and
    /// saves. A release with no link is refused.
    /// </summary>
    public async Task DeleteAccountDocumentAsync(int wareHouseReleaseId)
    {
        var data = await _context.WareHouseReleases.FirstOrDefaultAsync(x => x.Id == wareHouseReleaseId);
        if (data is null) throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        if (data.AccountDocumentId is null)
            throw new BadRequestException("برای این مورد سندی ثبت نشده است");

        await _accountDocumentService.DeleteAccountDocumentAsync(data.AccountDocumentId.Value);
        data.AccountDocumentId = null;

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// A release is accepted only when the warehouse Id belongs to the same clinic and office given
    /// in the request.
    /// </summary>
    private async Task ValidateAsync(AddWareHouseReleaseDto request)
    {
        //بررسی انبار و واحد مربوطه
        var any = await _context.Warehouse.AnyAsync(x =>
            x.Id == request.WareHouseId && x.ClinicId == request.ClinicId && x.OfficeId == request.OfficeId);
        if (!any)
            throw new BadRequestException("اطلاعات انبار یافت نشد");
    }
    
    
    
    /// <summary>
    /// Sums the rounded cost of each item and, as a side effect, fills UnitPrice on items that had
    /// none.
    /// </summary>
    public async Task<long> CalcMaterialCostForWareHouseReleaseAsync(List<WareHouseReleaseItemDto> materials, int? officeId,
        int? clinicId)
    {
        long cost = 0;

        foreach (var item in materials)
        {
            try
            {
                // An item that has a unit price is costed as price times count, rounded per item.
                if (item.UnitPrice.HasValue)
                {
                    cost += (item.UnitPrice.Value * item.Count).ToRoundMoney();
                    continue;
                }


                // Without a unit price, the price is the plain average of all sub-unit purchase
                // prices for that material on purchase factors of this office and clinic, not
                // weighted by quantity. For example, prices 100 and 120 give 110, and a count of 3
                // adds the rounded value of 330.
                var purchasePriceList = await _context.PurchaseFactorDetails
                    .Where(x => x.Factor.OfficeId == officeId && x.Factor.ClinicId == clinicId &&
                                x.MaterialId == item.MaterialId)
                    .Select(x => x.SubUnitPurchasePrice).ToListAsync();
                
                // When no purchase rows match, Average throws. The catch turns that, or any other
                // failure in the loop body, into a BadRequestException.
                var purchasePrice = (decimal)purchasePriceList.Average();
                // The rounded average is written back into the item, and callers read it
                // afterwards for the stock decrease.
                item.UnitPrice = purchasePrice.ToRoundMoney();
            
                var itemPrice = purchasePrice * item.Count;
                // Cost uses the unrounded average times count, rounded once for the item.
                cost += itemPrice.ToRoundMoney();
            }
            catch (Exception)
            {
                throw new BadRequestException("برای کالا مورد نظر رسید انباری ثبت نشده و ارزش کالا قابل محاسبه نمی باشد");

            }

        }

        return cost;
    }
}
