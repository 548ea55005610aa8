/*
 * A named province holding its list of cities.
 */
using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities;

public class IranProvince : BaseEntity
{
    [MaxLength(100)]
    public string Name { get; set; } = string.Empty;
    /// <summary>
    /// Starts as an empty list rather than null.
    /// </summary>
    public List<IranCity> Cities { get; set; } = [];
}
