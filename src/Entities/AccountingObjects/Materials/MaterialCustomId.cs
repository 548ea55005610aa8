using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities.AccountingObjects.Materials;

/// <summary>
/// شناسه های سامانه 
/// </summary>
public class MaterialCustomId : BaseCenterEntity
{
    /// <summary>
    /// A material can hold several of these through Material.CustomIds.
    /// </summary>
    public int MaterialId { set; get; }
    /// <summary>
    /// شناسه سامانه
    /// </summary>
    public int CustomId { set; get; }

    public Material Material { get; set; }
}
