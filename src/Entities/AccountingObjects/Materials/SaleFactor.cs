using SyreRel.API.Entities.AccountingObjects.Warehouses;
using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities.AccountingObjects.Materials;

public class SaleFactor : BaseCenterEntity
{
    /// <summary>
    /// Defaults to local server time when the object is constructed; loading from the database
    /// overwrites it with the stored value.
    /// </summary>
    public DateTime SaleDate { get; set; } = DateTime.Now;
    public int? AccountingPersonId { get; set; }

    /// <summary>
    /// بیمار
    /// </summary>
    public int? PatientId { get; set; }

    /// <summary>
    /// پزشک ارائه دهنده خدمت
    /// </summary>
    public int? DoctorId { get; set; }

    /// <summary>
    /// مسئول پذیرش
    /// </summary>
    public int? SecretaryId { get; set; }

    /// <summary>
    /// کمک بیهوشی
    /// </summary>
    public int? AssistantId { get; set; }

    /// <summary>
    /// مبلغ تکنیکی
    /// </summary>
    public long TechnicalAmount { get; set; }

    [MaxLength(300)]
    public string? Description { get; set; }

    /// <summary>
    /// FactorSum, Payable, Discount, Paid, the three share amounts and Balance are stored values;
    /// nothing in this class recomputes them from the details.
    /// </summary>
    public long FactorSum { get; set; }

    /// <summary>
    /// قابل پرداخت
    /// </summary>
    public long Payable { get; set; }

    /// <summary>
    /// تخفیف
    /// </summary>
    public long Discount { get; set; }

    /// <summary>
    /// پرداختی
    /// </summary>
    public long Paid { get; set; }

    /// <summary>
    /// سهم تکمیل بیمه
    /// </summary>
    public long SupplementInsuranceShareAmount { get; set; }

    /// <summary>
    /// سهم بیمه
    /// </summary>
    public long InsuranceShareAmount { get; set; }

    /// <summary>
    /// سهم کاربر
    /// </summary>
    public long UserShareAmount { get; set; }

    /// <summary>
    /// تراز
    /// </summary>
    public long Balance { get; set; }

    public int WareHouseId { get; set; }
    public bool AccountDocumentAdded { get; set; }
    public int? CustomId { set; get; }
    public int? AccountDocumentId { get; set; }
    /// <summary>
    /// Base and supplement insurance are both optional, so a factor may have neither.
    /// </summary>
    public int? InsuranceId { get; set; }



    public int? SupplementInsuranceId { get; set; }
    /// <summary>
    /// All prescription dates are optional.
    /// </summary>
    public DateTime? PrescriptionDate { get; set; }
    public DateTime? PrescriptionValidityDate { get; set; }
    public DateTime? PrescriptionDeliveredDate { get; set; }

    public DateTime? BookletValidityDate { get; set; }

    [MaxLength(100)]
    public string? BookletSerialNumber { get; set; }

    public int? BookletPageNumber { get; set; }

    public int? PharmacyDoctorId { get; set; }

    /// <summary>
    /// آیا فاکتور برای داروخانه است
    /// </summary>
    public bool Pharmacy { get; set; }






    /// <summary>
    /// Required warehouse, linked through WareHouseId.
    /// </summary>
    public Warehouse Warehouse { get; set; } = null!;

    /// <summary>
    /// These collections are null unless loaded or assigned.
    /// </summary>
    public virtual ICollection<SaleFactorDetail> SaleFactorDetails { get; set; }
    public ICollection<WarehouseTransaction> WareHouseTransactions { set; get; } = null!;
    public ICollection<SaleFactorPayment> Payments { get; set; }
}
