using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities;

/// <summary>
///  استان
/// </summary>
public class State : BaseEntity
{
    /// <summary>
    /// Required and limited to 200 characters.
    /// </summary>
    [MaxLength(200)]
    [Required]
    public string Name { get; set; } = null!;

    /// <summary>
    /// Cities and banks both hang off a state, so a state groups its cities and banks.
    /// </summary>
    public virtual ICollection<IranCity> Cities { get; set; } = null!;
    public virtual ICollection<Bank> Banks { get; set; } = null!;
}
