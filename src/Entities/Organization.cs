/*
 * An organization identified by name, owning a set of states and banks.
 */
using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities;

public class Organization : BaseEntity
{
    [MaxLength(200)]
    [Required]
    public string Name { get; set; } = null!;

    /// <summary>
    /// Optional, but when set the range check rejects negative values, so zero is the lowest
    /// accepted.
    /// </summary>
    [Range(0, int.MaxValue)]
    public int? KPrice { get; set; }

    public ICollection<State> States { get; set; } = null!;

    public virtual ICollection<Bank> Banks { get; set; } = null!;
}
