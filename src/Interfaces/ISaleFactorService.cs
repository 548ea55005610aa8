/*
 * Declares sale factor operations: create, update, delete and fetch by id, detail lines by factor
 * id or by custom id, and a calculation of factor details from a request. GetAsync hands back an
 * IQueryable, so search results can still be composed by callers. The report region builds sales
 * overviews by customer, by material and by profit and loss from one shared SalesOverviewRequest.
 */
using SyreRel.API.DTOs.Requests.Factor;
using SyreRel.API.DTOs.Responses.SaleFactor;
using SyreRel.API.Entities.AccountingObjects.Materials;
using SyreRel.Api.DTOs.Requests.Factors;

namespace SyreRel.API.Interfaces;

public interface ISaleFactorService
{
    public Task<SaleFactor> CreateAsync(AddSaleFactorDto addSaleFactorDto);
    
    public Task UpdateAsync(EditSaleFactorDto editSaleFactorDto);
    
    public Task<SingleSaleFactorResponse> GetByIdAsync(int id);
    
    public Task<IQueryable<SaleFactorResponse>> GetAsync(SearchFactorParams searchFactorParams);
    
    public Task<IEnumerable<SaleFactorDetailResponse>> GetDetailAsync(int factorId);
    
    public Task DeleteAsync(int factorId);
    /// <summary>
    /// Unlike GetDetailAsync, this result is nullable, so callers must handle a null list.
    /// </summary>
    public Task<IEnumerable<SaleFactorDetailResponse>?> GetDetailByCustomIdAsync(int customId);

    public Task<CalculateFactorDetailsResponse> CalculateFactorDetailsAsync(CalculateFactorDetailsDto request);

    #region Report

    Task<SalesOverviewByCustomerResponse> SalesOverviewByCustomerAsync(SalesOverviewRequest request);
    Task<SalesOverviewByMaterialResponse> SalesOverviewByMaterialAsync(SalesOverviewRequest request);
    Task<SaleOverviewByProfitAndLossResponse> SalesOverviewByProfitAndLossAsync(SalesOverviewRequest request);

    #endregion
}
