/*
 * Response shape for one accounting person, flattening identity, contact lists, seller and
 * customer settings, natural and legal person fields and linked accounting objects into one
 * object. The nested record classes model addresses, phone numbers and object id-name pairs; the
 * address and phone records mark Title as required, so object initializers must set it.
 */
using SyreRel.API.Common;

namespace SyreRel.API.DTOs.Responses;

public class GetAccountingPersonByIdResponse
{
    public int Id { get; set; }
    public string NationalCode { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public AccountingPersonBaseType BaseType { get; set; }
    public AccountingPersonSubType SubType { get; set; }
    public bool IsActive { get; set; }
    public bool IsBlackList { get; set; }

    /// <summary>
    /// Both lists start empty, so callers can add entries without a null check.
    /// </summary>
    public List<AddressRequest> Addresses { get; set; } = new();
    public List<PhoneNumberRequest> PhoneNumbers { get; set; } = new();

    public string Website { get; set; }
    public string EconomicCode { get; set; }

    // Seller
    public bool IsSupplier { get; set; }
    public bool IsIntermediary { get; set; }
    public long IntermediaryCommission { get; set; }
    public long FirstPeriodBalance { get; set; }
    /// <summary>
    /// Gives the direction of FirstPeriodBalance as an AccountTransactionType value.
    /// </summary>
    public AccountTransactionType FirstPeriodBalanceType { get; set; }

    // Customer
    public bool IsCustomer { get; set; }
    public long CustomerDiscount { get; set; }

    public string FirstName { get; set; }
    public string LastName { get; set; }
    public DateTime? BirthDate { get; set; }
    public DateTime? MarriageDate { get; set; }

    // Natural person
    public string PassportNumber { get; set; }

    // Legal person
    public string RegistrationNumber { get; set; }

    public int CustomId { get; set; }
    public string AccountingObjectName { get; set; }

    public List<AccountingObjectResponse> AccountingObjects { get; set; } = new();

    /// <summary>
    /// Record class, so two instances compare equal when all property values match.
    /// </summary>
    public record class AddressRequest
    {
        public required string Title { get; set; }
        public int AccountingPersonId { get; set; }
        public int CityId { get; set; }
        public string Address { get; set; }
        public string PostalCode { get; set; }
        public string BranchCode { get; set; }
        public bool IsMain { get; set; }
    }

    public record class PhoneNumberRequest
    {
        public int AccountingPersonId { get; set; }
        public required string Title { get; set; }
        /// <summary>
        /// Required like Title; the compiler rejects initializers that omit either.
        /// </summary>
        public required string PhoneNumber { get; set; }
        public bool IsMain { get; set; }
    }
    /// <summary>
    /// Minimal id and name pair for each accounting object linked to the person.
    /// </summary>
    public record class AccountingObjectResponse
    {
        public int Id { get; set; }
        public string Name { get; set; } = string.Empty;
    }
}
