using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities.AccountingObjects.Materials;

/// <summary>
/// نوع واحد
/// </summary>
public class MaterialUnitType : BaseCenterEntity
{
    [MaxLength(200)]
    [Required]
    public string Title { get; set; } = null!;

    [MaxLength(500)]
    public string? Comment { get; set; }

    /// <summary>
    /// اگر نوع واحد زیر مجموعه است ابیدی ارشد را وارد کنید
    /// </summary>
    public int? ParentId { set; get; }

    /// <summary>
    /// Nullable; each material also keeps its own ConversionRate.
    /// </summary>
    public decimal? DefaultConversionRate { get; set; }


    /// <summary>
    /// Null for a top-level unit type whose ParentId is null.
    /// </summary>
    public MaterialUnitType Parent { set; get; } = null!;
    public ICollection<MaterialUnitType> Children { set; get; } = null!;
    /// <summary>
    /// Two inverse collections: materials using this type as main unit, and those using it as
    /// sub-unit.
    /// </summary>
    public virtual ICollection<Material> Materials { get; set; }
    public virtual ICollection<Material> SubUnitMaterials { get; set; }
}
