/*
 * Holds one sale factor row for a list response: related ids, amounts, dates, insurance names,
 * accounting-person contact details and a balance.
 */
using SyreRel.API.Helpers.PagedList;

namespace SyreRel.API.DTOs.Responses.SaleFactor;

/// <summary>
/// Deriving from PagedListParams, each row also carries that base type's members, and record
/// equality compares them too.
/// </summary>
public record SaleFactorResponseList : PagedListParams
{
    public int Id { get; set; }

    public int? AccountingPersonId { get; set; }
    public int? PatientId { get; set; }
    public int? DoctorId { get; set; }
    public int? SecretaryId { get; set; }
    public int? AssistantId { get; set; }
    public long TechnicalAmount { get; set; }
    public DateTime SaleDate { get; set; }
    public DateTime? AccountDocumentCreateDate { get; set; }
    public string? Description { get; set; }
    public long FactorSum { get; set; }
    public bool AccountDocumentAdded { get; set; }
    public int? InsuranceId { get; set; }
    public int? SupplementInsuranceId { get; set; }
    public int CustomId { get; set; }
    public string? AccountingPersonPhoneNumber { get; set; }
    public string? AccountingPersonAddress { get; set; }
    public string? PersonFullName { get; set; }
    public int? AccountDocumentId { get; set; }
    public string? InsuranceName { get; set; }
    public string? SupplementInsuranceName { get; set; }

    public long Balance { get; set; }
    /// <summary>
    /// Computed on each read: a Balance of 500 gives true, while 0 or any negative value gives
    /// false.
    /// </summary>
    public bool IsDebtor => Balance > 0;
}
