/*
 * Works out how a material's price is split among basic insurance, supplementary insurance and the
 * patient, and lists material insurance amount records with price, stock and usage data added.
 * CalculatePriceAsync gets the unit price from the material service and multiplies it by the
 * count. The basic insurance share comes from that total, and the supplementary share comes only
 * from what is left after it. GetAsync builds a filtered query and then fills each mapped result
 * with a per-call price, a warehouse inventory count and the number of sale factor details that
 * reference it.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using SyreRel.API.Common;
using SyreRel.API.Data;
using SyreRel.API.DTOs.Responses.MaterialInsuranceAmount;
using SyreRel.API.Entities.AccountingObjects.Materials;
using SyreRel.API.Extensions;
using SyreRel.API.Interfaces;
using SyreRel.Api.DTOs.Requests.Material;
using SyreRel.Api.DTOs.Requests.MaterialInsuranceAmount;
using SyreRel.Api.Interfaces;
using SyreRel.API.Exceptions;
using Mapster;

namespace SyreRel.API.Services;
public class MaterialInsuranceAmountService(ApplicationDbContext context,
                                                      IMaterialService materialService, IWarehouseService warehouseService, ICustomIdService customIdService)
                         : IMaterialInsuranceAmountService
{
    private readonly ApplicationDbContext _context = context;
    private readonly IMaterialService _materialService = materialService;
    private readonly IWarehouseService _warehouseService = warehouseService;
    /// <summary>
    /// Shares are capped in order: basic insurance never exceeds the price, and supplementary never
    /// exceeds the remaining patient share. For example, unit price 1000 and count 3 give 3000
    /// before rounding; 70% basic gives 2100, leaving 900; 50% supplementary gives 450, so the
    /// patient pays 450.
    /// </summary>
    public async Task<CalculateMaterialInsuranceAmountResponse> CalculatePriceAsync(CalculateMaterialInsuranceAmountDto calculateDto)
    {
        var price = await _materialService.GetMaterialPriceAsync(new GetMaterialPriceDto
        {
            MaterialId = calculateDto.MaterialId,
            ClinicId = calculateDto.ClinicId,
            OfficeId = calculateDto.OfficeId
        });
        long insuranceShareAmount = 0;
        long supplementInsuranceShareAmount = 0;
        long patientShareAmount = 0;
        long unitPrice = price;
        // The returned price is the rounded line total, while UnitPrice keeps the single-unit
        // price from the material service.
        price = ((unitPrice) * calculateDto.Count).ToRoundMoney();
        // For PercentageWithFixAmount, the percentage result is capped at the ceiling; with 70% of
        // 3000 and a ceiling of 1500, the share is 1500. WithoutInsurance and unlisted methods
        // give 0.
        insuranceShareAmount = calculateDto.PaymentMethod switch
        {
            ComputingDoctorServiceAmountType.Percentage => GetInsuranceFullPercentageAmount(price, calculateDto.InsurancePercent),
            ComputingDoctorServiceAmountType.FixAmount => calculateDto.InsuranceFixedAmount,
            ComputingDoctorServiceAmountType.PercentageWithFixAmount => GetInsuranceFixedOrFullPercentageAmount(price, calculateDto.InsurancePercent, calculateDto.InsurancePaymentCeiling),
            ComputingDoctorServiceAmountType.WithoutInsurance => 0,
            _ => 0,
        };
        patientShareAmount = (price - insuranceShareAmount);

        // A fixed amount can exceed the price, for example 5000 on 3000, so it is clamped to the
        // price and the patient share becomes 0 rather than negative.
        if (insuranceShareAmount > price)
        {
            patientShareAmount = 0;
            insuranceShareAmount = price;
        }

        // The supplementary percentage is applied to the patient share left after basic insurance,
        // not to the full price.
        supplementInsuranceShareAmount = (calculateDto.SupplementInsurancePaymentMethod) switch
        {
            ComputingDoctorServiceAmountType.Percentage => GetInsuranceFullPercentageAmount(patientShareAmount, calculateDto.SupplementInsurancePercent),
            ComputingDoctorServiceAmountType.FixAmount => calculateDto.SupplementInsuranceFixedAmount,
            ComputingDoctorServiceAmountType.PercentageWithFixAmount => GetInsuranceFixedOrFullPercentageAmount(patientShareAmount, calculateDto.SupplementInsurancePercent, calculateDto.SupplementInsurancePaymentCeiling),
            ComputingDoctorServiceAmountType.WithoutInsurance => 0,
            _ => 0,
        };
        if (supplementInsuranceShareAmount > patientShareAmount)
        {
            supplementInsuranceShareAmount = patientShareAmount;
        }
        patientShareAmount -= supplementInsuranceShareAmount;

        return new CalculateMaterialInsuranceAmountResponse
        {
            InsuranceShareAmount = insuranceShareAmount,
            SupplementInsuranceShareAmount = supplementInsuranceShareAmount,
            PatientShareAmount = patientShareAmount,
            Price = price,
            UnitPrice = unitPrice,
        };
    }

    /// <summary>
    /// Filters are added only when their input is present, so an empty request returns every
    /// record. Each result then costs separate awaits for its price and its inventory count.
    /// </summary>
    public async Task<IEnumerable<MaterialInsuranceAmountResponse>> GetAsync(GetMaterialInsuranceAmountDto dto)
    {
        var queryable = _context.MaterialInsuranceAmounts
            .Include(x => x.Material.MaterialGroup)
            .Include(x => x.Material)
            .ThenInclude(x => x.CustomIds.Where(m => m.ClinicId == dto.ClinicId && m.OfficeId == dto.OfficeId))
            .AsNoTracking()
            .AsSplitQuery()
            .AsQueryable();

        if ((dto.InsuranceIds != null) && (dto.InsuranceIds.Length > 0))
        {
            queryable = queryable.Where(x => dto.InsuranceIds.Contains(x.InsuranceId));
        }

        if ((dto.SupplementInsuranceIds != null) && (dto.SupplementInsuranceIds.Length > 0))
        {
            queryable = queryable.Where(x => x.SupplementInsuranceId != null && dto.SupplementInsuranceIds.Contains(x.SupplementInsuranceId.Value));
        }

        if (!string.IsNullOrWhiteSpace(dto.Name))
        {
            queryable = queryable.Where(x => x.Material.Name.Contains(dto.Name));
        }


        if (dto.WareHouseId != null)
        {
            // Material ids for the warehouse are loaded first as a list, and the main query is
            // then limited to those ids.
            var wareHouseMaterials = await _context.WareHouseMaterials
              .Where(x => x.WarehouseId == dto.WareHouseId).Select(x => x.MaterialId).ToListAsync();
            queryable = queryable.Where(x => wareHouseMaterials.Any(m => m == x.MaterialId));
        }

        if (dto.CustomId != null)
        {
            queryable = queryable.Where(x => x.Material.CustomIds.Any(c => c.CustomId == dto.CustomId.Value && c.ClinicId == dto.ClinicId && c.OfficeId == dto.OfficeId));
        }

        var items = await queryable.ToListAsync();

        var response = items.Adapt<List<MaterialInsuranceAmountResponse>>();

        // Records with no sale factor detail are absent from this dictionary, so their UsagesCount
        // keeps its mapped value.
        var usagesCounts = await GetMaterialInsuranceAmountsUsagesCountAsync();
        foreach (var item in response ?? new())
        {
            item.Price = await _materialService.GetMaterialPriceAsync(new GetMaterialPriceDto
            {
                MaterialId = item.MaterialId,
                ClinicId = dto.ClinicId,
                OfficeId = dto.OfficeId
            });
            // A null WareHouseId is passed through to the warehouse service unchanged.
            item.WareHouseInventoryCount = await _warehouseService.InventoryInquiryByCentersAsync(item.MaterialId, dto.WareHouseId);
            if (usagesCounts.TryGetValue(item.Id, out int value))
                item.UsagesCount = value;
        }

        // Most-used records come first.
        return response?.OrderByDescending(x => x.UsagesCount).ToList() ?? new();
    }

    private async Task ValidateAsync(AddMaterialInsuranceAmountDto request, int? id = null)
    {

        // This is true only when no material has the requested id, and in that case the request is
        // rejected.
        var isMaterialExist = await _context.Materials.AllAsync(x => x.Id != request.MaterialId);

        if (isMaterialExist)
        {
            throw new BadRequestException("کد  مواد مصرفی صحیح نمی باشد");
        }

        // On update, the record being edited is excluded, so it does not count as a duplicate of
        // itself for the same insurance and material.
        if (id == null)
        {
            var isDuplicate = await _context.MaterialInsuranceAmounts.AnyAsync(x => x.InsuranceId == request.InsuranceId && x.MaterialId == request.MaterialId);
            if (isDuplicate)
            {
                throw new BadRequestException("این مواد مصرفی برای این بیمه قبلا به ثبت رسیده است");
            }
        }
        else
        {

            var isDuplicate = await _context.MaterialInsuranceAmounts.AnyAsync(x => x.Id != id && x.InsuranceId == request.InsuranceId && x.MaterialId == request.MaterialId);
            if (isDuplicate)
            {
                throw new BadRequestException("این مواد مصرفی برای این بیمه قبلا به ثبت رسیده است");
            }
        }

    }

    private async Task<Dictionary<int, int>> GetMaterialInsuranceAmountsUsagesCountAsync()
    {
        // Groups every SaleFactorDetail by its MaterialInsuranceAmountId and counts the rows,
        // giving a map from record id to the number of times it was sold.
        return await _context.Set<SaleFactorDetail>()
            .GroupBy(x => x.MaterialInsuranceAmountId)
            .ToDictionaryAsync(g => g.Key, g => g.Count());
    }
    #region private
    /// <summary>
    /// Percentage is on a 0–100 scale; 70 and 3000 give 2100 before ToRoundMoney rounds it.
    /// </summary>
    internal static long GetInsuranceFullPercentageAmount(long price, decimal percentage)
    {
        return ((percentage * price) / 100).ToRoundMoney();
    }
    /// <summary>
    /// Returns the percentage share unless it exceeds paymentCeiling, in which case it returns the
    /// ceiling.
    /// </summary>
    internal static long GetInsuranceFixedOrFullPercentageAmount(long price, decimal percentage, long paymentCeiling)
    {
        var insuranceShareAmount = GetInsuranceFullPercentageAmount(price, percentage);
        if (insuranceShareAmount > paymentCeiling)
            return paymentCeiling;
        return insuranceShareAmount;
    }
    #endregion
}
