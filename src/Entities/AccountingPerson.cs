/*
 * Defines the entity for a person or organisation in one app's accounting. It holds identity and
 * registration codes, the names and dates of a natural person, role flags with a commission and a
 * discount, an opening balance, and its addresses, phone numbers and accounting objects.
 */
using SyreRel.API.Common;
using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities;

/// <summary>
/// شخص حسابداری؛ CustomId is its number within the app.
/// </summary>
public class AccountingPerson : BaseAppEntity
{
    public int? CustomId { get; set; }
    /// <summary>
    /// BaseType separates natural persons from legal ones. SubType holds a single role, while the
    /// IsSupplier, IsIntermediary and IsCustomer flags below are independent, so more than one can
    /// be true.
    /// </summary>
    public AccountingPersonBaseType BaseType { get; set; }
    public AccountingPersonSubType SubType { get; set; }
    [MaxLength(20)]
    public string NationalCode { get; set; } = string.Empty;
    [MaxLength(200)]
    public string Name { get; set; } = string.Empty;
    public bool IsActive { get; set; }
    public bool IsBlackList { get; set; }
    public string? Website { get; set; }
    public string? EconomicCode { get; set; }
    public bool IsSupplier { get; set; }
    public bool IsIntermediary { get; set; }
    public long IntermediaryCommission { get; set; }
    /// <summary>
    /// The amount is a long, and FirstPeriodBalanceType tells whether it is a debtor or a creditor
    /// balance.
    /// </summary>
    public long FirstPeriodBalance { get; set; }
    public AccountTransactionType FirstPeriodBalanceType { get; set; }
    public bool IsCustomer { get; set; }
    public long CustomerDiscount { get; set; }
    [MaxLength(100)]
    public string? FirstName { get; set; }
    [MaxLength(100)]
    public string? LastName { get; set; }
    public DateTime? BirthDate { get; set; }
    public DateTime? MarriageDate { get; set; }
    public string? PassportNumber { get; set; }
    public string? RegistrationNumber { get; set; }

    public List<AccountingPersonAddress> Addresses { get; set; } = [];
    public List<AccountingPersonPhone> PhoneNumbers { get; set; } = [];
    public List<AccountingObject> AccountingObjects { get; set; } = [];
}
