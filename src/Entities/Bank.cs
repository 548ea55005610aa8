/*
 * Defines the entity for a bank, holding only a name of up to 200 characters.
 */
using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities;

/// <summary>
/// بانک
/// </summary>
public class Bank : BaseEntity
{
    [MaxLength(200)]
    public string Name { get; set; } = string.Empty;
}
