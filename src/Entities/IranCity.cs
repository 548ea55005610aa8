/*
 * A named city that accounting person addresses can refer to.
 */
using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities;

public class IranCity : BaseEntity
{
    /// <summary>
    /// Defaults to empty rather than null, capped at 100 characters.
    /// </summary>
    [MaxLength(100)]
    public string Name { get; set; } = string.Empty;

    public List<AccountingPersonAddress> AccountingPersonAddresses { get; set; } = [];
}
