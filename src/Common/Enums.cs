/*
 * Declares the enumerations shared by the accounting, check, insurance, warehouse and list-sorting
 * DTOs and entities. Every member except those of Order_By and Order_Type carries a Persian
 * display name in a Display attribute. Every enum starts at 1, so a field left at its default of 0
 * matches no named member.
 */
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Common;

/// <summary>
/// ماهیت حساب
/// </summary>
public enum AccountType
{
    [Display(Name = "بدهکار")] Debtor = 1,
    [Display(Name = "بستانکار")] Creditor = 2,
    [Display(Name = "بدهکار - بستانکار")] DebtorCreditor = 3
}

/// <summary>
/// This is the side of one document line, and the create-document validator sums amounts by this
/// side.
/// </summary>
public enum AccountTransactionType
{
    [Display(Name = "بدهکار")] Debtor = 1,
    [Display(Name = "بستانکار")] Creditor = 2
}

public enum AccountDocumentStatus
{
    [Display(Name = "موقت")] Temporary = 1,
    [Display(Name = "دائم")] Permanent = 2
}

public enum DocumentType
{
    [Display(Name = "دستی")] Manual = 1,
    [Display(Name = "اتوماتیک")] Automatic = 2
}

public enum CheckStatus
{
    [Display(Name = "در جریان")] Pending = 1,
    [Display(Name = "وصول شده")] Passed = 2
}

public enum AccountingCheckType
{
    [Display(Name = "دریافتی")] Received = 1,
    [Display(Name = "پرداختی")] Paid = 2
}

public enum GeneralAccountGroupType
{
    [Display(Name = "ترازنامه ای")] BalanceSheet = 1,
    [Display(Name = "سود و زیانی")] ProfitAndLoss = 2,
    [Display(Name = "انتظامی")] Memorandum = 3
}

public enum AccountingPersonBaseType
{
    [Display(Name = "حقیقی")] Natural = 1,
    [Display(Name = "حقوقی")] Legal = 2
}

public enum AccountingPersonSubType
{
    [Display(Name = "مشتری")] Customer = 1,
    [Display(Name = "تامین کننده")] Supplier = 2,
    [Display(Name = "واسطه")] Intermediary = 3
}

/// <summary>
/// How an insurance share is computed.
/// </summary>
public enum ComputingDoctorServiceAmountType
{
    [Display(Name = "درصدی")] Percentage = 1,
    [Display(Name = "مبلغ ثابت")] FixAmount = 2,
    [Display(Name = "درصدی با سقف")] PercentageWithFixAmount = 3,
    /// <summary>
    /// This enum is used for both the base method and the supplementary method in
    /// CalculateMaterialInsuranceAmountDto, and only the supplementary one there is nullable.
    /// </summary>
    [Display(Name = "بدون بیمه")] WithoutInsurance = 4
}

public enum WareHouseTransactionType
{
    [Display(Name = "ورودی")] Incoming = 1,
    [Display(Name = "خروجی")] Outgoing = 2
}

public enum PurchaseFactorType
{
    [Display(Name = "خرید")] Purchase = 1,
    [Display(Name = "انبارگردانی")] WarehouseRotation = 2
}

/// <summary>
/// Order_By and Order_Type together set the ordering of the release and stock-taking lists, where
/// both are nullable.
/// </summary>
public enum Order_By
{
    Id = 1,
    CreateDate = 2
}

public enum Order_Type
{
    Ascending = 1,
    Descending = 2
}
