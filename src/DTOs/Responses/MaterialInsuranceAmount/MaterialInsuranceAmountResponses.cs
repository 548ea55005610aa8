/*
 * Defines the result of an insurance calculation, split into base-insurance,
 * supplementary-insurance and patient shares, and a list row for a material's insurance with its
 * price, stock and usage count.
 */
using SyreRel.API.Common;

namespace SyreRel.API.DTOs.Responses.MaterialInsuranceAmount;

public class CalculateMaterialInsuranceAmountResponse
{
    public long UnitPrice { get; set; }
    public long Price { get; set; }
    public long InsuranceShareAmount { get; set; }
    public long SupplementInsuranceShareAmount { get; set; }
    public long PatientShareAmount { get; set; }
}

public class MaterialInsuranceAmountResponse
{
    public int Id { get; set; }
    public int MaterialId { get; set; }
    public string? MaterialName { get; set; }
    public int InsuranceId { get; set; }
    public string? InsuranceName { get; set; }
    /// <summary>
    /// This is a float here, while the calculation request takes its percents as decimals.
    /// </summary>
    public float InsurancePercent { get; set; }
    public ComputingDoctorServiceAmountType PaymentMethod { get; set; }
    /// <summary>
    /// The supplementary insurance id and name are nullable, since a row may have no supplementary
    /// insurance.
    /// </summary>
    public int? SupplementInsuranceId { get; set; }
    public string? SupplementInsuranceName { get; set; }
    public long Price { get; set; }
    public decimal WareHouseInventoryCount { get; set; }
    public int UsagesCount { get; set; }
}
