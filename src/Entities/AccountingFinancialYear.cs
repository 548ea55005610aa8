/*
 * Defines the entity for one app's financial year, with a title of up to 200 characters, start and
 * end dates, and active and closed flags.
 */
using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities;

/// <summary>
/// سال مالی
/// </summary>
public class AccountingFinancialYear : BaseAppEntity
{
    [MaxLength(200)]
    public string Title { get; set; } = string.Empty;
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public bool IsActive { get; set; }
    public bool IsClosed { get; set; }
}
