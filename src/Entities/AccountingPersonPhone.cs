/*
 * Defines the entity for one titled phone number of an accounting person, with an IsMain flag.
 */
using SyreRel.API.Entities.Common;

namespace SyreRel.API.Entities;

public class AccountingPersonPhone : BaseEntity
{
    public int AccountingPersonId { get; set; }
    public string Title { get; set; } = string.Empty;
    public string PhoneNumber { get; set; } = string.Empty;
    public bool IsMain { get; set; }
}
