/*
 * Defines the entity for one address of an accounting person, with its city, postal and branch
 * codes and an IsMain flag.
 */
using SyreRel.API.Entities.Common;

namespace SyreRel.API.Entities;

public class AccountingPersonAddress : BaseEntity
{
    public int AccountingPersonId { get; set; }
    public int CityId { get; set; }
    public string Title { get; set; } = string.Empty;
    public string? Address { get; set; }
    public string? PostalCode { get; set; }
    public string? BranchCode { get; set; }
    public bool IsMain { get; set; }

    /// <summary>
    /// The City navigation is declared non-null, so an address always refers to a city through
    /// CityId.
    /// </summary>
    public IranCity City { get; set; } = null!;
}
