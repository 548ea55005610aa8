using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities.AccountingObjects.Materials;

/// <summary>
/// گروه مواد
/// </summary>
public class MaterialGroup : BaseEntity
{
    /// <summary>
    /// Title is required and capped at 200; the three owner ids below are all optional.
    /// </summary>
    [MaxLength(200)]
    [Required]
    public string Title { get; set; } = null!;

    /// <summary>
    /// گروه درمانگاه
    /// </summary>
    public int? ClinicId { set; get; }

    /// <summary>
    /// گروه مطب
    /// </summary>
    public int? OfficeId { set; get; }
    /// <summary>
    /// گروه بخش
    /// </summary>
    public int? DepartmentId { set; get; }

    /// <summary>
    /// Null unless loaded or assigned.
    /// </summary>
    public ICollection<Material> Materials { get; set; } = null!;
}
