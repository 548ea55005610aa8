/*
 * Defines the request types for material insurance amounts. One is the input of a calculation,
 * holding a count with base and supplementary insurance terms. The others are a search filter by
 * insurances, name, warehouse and number, and a body linking one material to one insurance.
 */
using SyreRel.API.Common;
using SyreRel.API.Entities.Common;

namespace SyreRel.Api.DTOs.Requests.MaterialInsuranceAmount;

/// <summary>
/// Count units of a material under a base and a supplementary insurance; percents are 0 to 100.
/// </summary>
public class CalculateMaterialInsuranceAmountDto : BaseCenterDto
{
    public int MaterialId { get; set; }
    /// <summary>
    /// The count is decimal, so part of a unit can be priced.
    /// </summary>
    public decimal Count { get; set; }
    /// <summary>
    /// The percent, ceiling and fixed amount sit side by side, and this method chooses among the
    /// enum's ways of computing the base share.
    /// </summary>
    public ComputingDoctorServiceAmountType PaymentMethod { get; set; }
    public decimal InsurancePercent { get; set; }
    public long InsurancePaymentCeiling { get; set; }
    public long InsuranceFixedAmount { get; set; }
    /// <summary>
    /// This is nullable, unlike the base method, and its percent, ceiling and fixed amount mirror
    /// the base fields.
    /// </summary>
    public ComputingDoctorServiceAmountType? SupplementInsurancePaymentMethod { get; set; }
    public decimal SupplementInsurancePercent { get; set; }
    public long SupplementInsurancePaymentCeiling { get; set; }
    public long SupplementInsuranceFixedAmount { get; set; }
}

public class GetMaterialInsuranceAmountDto : BaseCenterDto
{
    public int[]? InsuranceIds { get; set; }
    public int[]? SupplementInsuranceIds { get; set; }
    public string? Name { get; set; }
    public int? WareHouseId { get; set; }
    public int? CustomId { get; set; }
}

public class AddMaterialInsuranceAmountDto
{
    public int MaterialId { get; set; }
    public int InsuranceId { get; set; }
}
