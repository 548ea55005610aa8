using SyreRel.API.DTOs.Requests.WareHouse;
using SyreRel.API.Entities.AccountingObjects.Warehouses;
using SyreRel.Api.DTOs.Requests.Material;
using SyreRel.API.DTOs.Requests.Material;
using SyreRel.API.DTOs.Responses.WareHouse;

namespace SyreRel.Api.Interfaces;

/// <summary>
/// Warehouse records, stock counts and warehouse transactions.
/// </summary>
public interface IWarehouseService
{
    public  Task<Warehouse> AddAsync(CreateWareHouseDto createWareHouseDto);

    public  Task UpdateAsync(EditWareHouseDto editWareHouseDto);

    public  Task<IEnumerable<WareHouseResponse>> GetAsync(GetWareHouseParams getWareHouseParams);
    public  Task<WareHouseResponse?> GetByIdAsync(int id);
    
    public  Task DeleteAsync(int id);
    /// <summary>
    /// سیستم جدید خروجی انبار
    /// در صورتی که بخواهید موجودی منفی برای ماده ای ایجاد و استفاده کنید ignoreInventoryCountValidation را رد واقعیت منتصاب دهید
    /// فرانت باید قبل از این کار به سیستم بزند که آیا ماده ای موجودی کم اذارد یا خیر
    /// </summary>
    Task DecreaseMaterialInventoryCountAsync(UpdateMaterialInventoryCountDto updateInventory,bool ignoreInventoryCountValidation = false,bool ignoreTransaction=false,bool isPurchaseFactor=false);

    /// <summary>
    /// Same transaction and purchase-invoice flags as the decrease method, with no stock-count
    /// check.
    /// </summary>
    Task IncreaseMaterialInventoryCountAsync(UpdateMaterialInventoryCountDto updateInventory,bool ignoreTransaction=false,bool isPurchaseFactor=false);
    
    /// <summary>
    /// Decreases stock per department instead of per warehouse.
    /// </summary>
    Task DecreaseMaterialInventoryCountByDepartmentAsync(UpdateMaterialInventoryCountByDepartmentDto updateInventory,bool ignoreTransaction=false,bool isPurchaseFactor=false);
    
        
    /// <summary>
    /// استعلام موجودی  مراکز
    /// </summary>
    public ValueTask<decimal> InventoryInquiryByCentersAsync(int materialId, int? wareHouseId = null);
    
            
    /// <summary>
    /// حداقل موجودی مراکز را برگردان مربوط به جستجوی محصول در سامانه آنبار
    /// </summary>
    public Task<IEnumerable<int>> WareHousesReachedOrderLimitAsync
        (int materialId,int? clinicId,int? officeId);
    
    /// <summary>
    /// استعلام موجودی مراکز مختلف
    /// </summary>
    public ValueTask<decimal> InventoryInquiryByDepartmentAsync(int materialId,int departmentId);
    /// <summary>
    /// استعلام موجودی مرکز استعلام موجودی مرکز
    /// </summary>
    public ValueTask<decimal> InventoryInquiryByWareHouseAsync(int materialId,int wareHouseId);

        /// <summary>
    /// این متد قابل استفاده برای ثبت تراکنش از طرف سایر بخش ها می باشد
    /// فقط استفاده های داخلی سامانه آنبار باید از متد ثبت موجو استفاده کنند
    /// </summary>
    Task AddWareHouseTransactionAsync(AddWareHouseTransactionDto warehouseTransaction, bool saveNow = false);

    /// <summary>
    /// Reverses an earlier warehouse operation described by the request.
    /// </summary>
    Task RollBackWareHouseOperationAsync(RollbackWarehouseOperationDto warehouseTransaction);
    
    
}
