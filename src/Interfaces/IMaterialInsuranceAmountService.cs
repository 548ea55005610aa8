/*
 * Computes a price from a CalculateMaterialInsuranceAmountDto and lists material insurance amounts
 * matching a GetMaterialInsuranceAmountDto.
 */
using SyreRel.API.DTOs.Responses.MaterialInsuranceAmount;
using SyreRel.Api.DTOs.Requests.MaterialInsuranceAmount;

namespace SyreRel.API.Interfaces;

public interface IMaterialInsuranceAmountService
{
    Task<CalculateMaterialInsuranceAmountResponse> CalculatePriceAsync(CalculateMaterialInsuranceAmountDto calculateDto);
    Task<IEnumerable<MaterialInsuranceAmountResponse>> GetAsync(GetMaterialInsuranceAmountDto dto);
}
