using SyreRel.API.Entities.Common;

namespace SyreRel.API.Entities.AccountingObjects.Materials;

/// <summary>
/// مواد و خدمات مصرفی
/// </summary>
public class UsedMaterial : BaseCenterEntity
{
    /// <summary>
    /// آیدی پذیرش
    /// </summary>
    public int ReceptionId { set; get; }

    /// <summary>
    /// آیدی بیمار
    /// </summary>
    public int PatientId { set; get; }

    /// <summary>
    /// آیدی مبالغ مواد بیمه ای
    /// </summary>
    public int MaterialInsuranceAmountId { set; get; }

    /// <summary>
    /// قیمت مواد
    /// </summary>
    public long MaterialCost { set; get; }

    /// <summary>
    /// قیمت واحد
    /// </summary>
    public long UnitCost { get; set; }


    /// <summary>
    /// تعداد
    /// </summary>
    public decimal Count { get; set; }

    /// <summary>
    /// سهم بیمار
    /// </summary>
    public long PatientShareAmount { get; set; }

    /// <summary>
    /// سهم بیمه
    /// </summary>
    public long InsuranceShareAmount { get; set; }

    /// <summary>
    /// سهم بیمه مکمل
    /// </summary>
    public long SupplementInsuranceShareAmount { get; set; }

    /// <summary>
    /// تاریخ مصرف
    /// </summary>
    public DateTime UseDate { get; set; }


    /// <summary>
    /// Required navigation backing MaterialInsuranceAmountId, so every usage refers to exactly one
    /// insurance price row. ReceptionId and PatientId are plain ids without navigations in this
    /// class.
    /// </summary>
    public virtual MaterialInsuranceAmount MaterialInsuranceAmount { set; get; } = null!;
}
