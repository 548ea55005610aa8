using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities;

/// <summary>
/// The tenant: every app-owned row carries its Id as AppId.
/// </summary>
public class IntegratedApp : BaseEntity
{
    [MaxLength(200)]
    public string Name { get; set; } = string.Empty;
    public TaxInfoModel TaxInfo { get; set; } = new();
}
