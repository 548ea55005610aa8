using SyreRel.Api.DTOs.Requests.WareHouseRelease;
using SyreRel.Api.DTOs.Requests.WareHouseTransfer;

namespace SyreRel.Api.Interfaces;

/// <summary>
/// Builds accounting documents for warehouse movements and invoices.
/// </summary>
public interface IWareHouseAccountDocumentService
{
    /// <summary>
    /// Add AccountDocument for Warehouse Release
    /// </summary>
    Task<int> AddWareHouseReleaseAccountDocumentAsync(AddWareHouseReleaseDto request,
        int wareHouseReleaseId);

    /// <summary>
    /// Add AccountDocument for Warehouse Transfer
    /// </summary>
    Task<int> AddWareHouseTransferAccountDocumentAsync(AddWarehouseTransferDto request, int wareHouseTransferId);

    /// <summary>
    /// Auto Add AccountDocument for Warehouse Release
    /// </summary>
    Task<bool> AutoAddWareHouseReleaseAccountDocumentAsync();

    /// <summary>
    /// Auto Add AccountDocument for Warehouse Transfer
    /// </summary>
    Task<bool> AutoAddWareTransferAccountDocumentAsync();
    
    /// <summary>
    /// Auto Add AccountDocument for Purchase Factor
    /// </summary>
    Task<bool> AutoAddPurchaseFactorAccountDocumentAsync();

    /// <summary>
    /// Auto Add AccountDocument for Sale Factor
    /// </summary>
    Task<bool> AutoAddSaleFactorAccountDocumentAsync();

    /// <summary>
    /// کمپیوت کردن هزینه حواله انبار رول بک وقتی قیمت تغییر کرده است
    /// </summary>
    /// <returns>هزینه کمپیوت شده</returns>
    Task<long> CalcMaterialCostForWareHouseReleaseAsync(List<WareHouseReleaseItemDto> materials,
        int? officeId, int? clinicId);

    /// <summary>
    /// Add WareHouseReleaseAccountDocument for Material
    /// </summary>
    Task<int> AddWareHouseReleaseAccountDocumentForWarehouseReleaseAsync(AddWareHouseReleaseDto request,
        int wareHouseReleaseId);
}
