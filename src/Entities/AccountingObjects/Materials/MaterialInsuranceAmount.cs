using SyreRel.API.Common;
using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities.AccountingObjects.Materials;

/// <summary>
/// مبالغ کالاها و خدمات برای هر بیمه
/// </summary>
public class MaterialInsuranceAmount : BaseCenterEntity
{
    /// <summary>
    /// آیدی کالا یا خدمت
    /// </summary>
    public int MaterialId { set; get; }

    /// <summary>
    /// آیدی بیمه پایه
    /// </summary>
    public int InsuranceId { set; get; }

    /// <summary>
    /// درصد بیمه پایه
    /// </summary>
    public float InsurancePercent { set; get; }

    /// <summary>
    /// سقف پرداختی بیمه پایه
    /// </summary>
    public long InsurancePaymentCeiling { set; get; }

    /// <summary>
    /// مبلغ ثابت بیمه پایه
    /// </summary>
    public long InsuranceFixedAmount { set; get; }



    public ComputingDoctorServiceAmountType PaymentMethod { set; get; }

    /// <summary>
    /// Supplement insurance is optional. Without it, the supplement percent, ceiling and fixed
    /// amount default to zero.
    /// </summary>
    public int? SupplementInsuranceId { set; get; }

    public float SupplementInsurancePercent { set; get; }

    public long SupplementInsurancePaymentCeiling { set; get; }

    public long SupplementInsuranceFixedAmount { set; get; }


    [MaxLength(500)]
    public string? Comment { set; get; }


    /// <summary>
    /// Names are stored as text beside the ids.
    /// </summary>
    public string? SupplementInsuranceName { get; set; }
    public string InsuranceName { get; set; }
    /// <summary>
    /// Nullable, unlike PaymentMethod for the base insurance.
    /// </summary>
    public ComputingDoctorServiceAmountType? SupplementInsurancePaymentMethod { set; get; }
    public Material Material { set; get; } = null!;
    /// <summary>
    /// Sale lines priced against this row; may be null.
    /// </summary>
    public ICollection<SaleFactorDetail>? SaleFactorDetails { set; get; }
}
