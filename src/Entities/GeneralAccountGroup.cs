using SyreRel.API.Common;
using SyreRel.API.Entities.Common;
using System.ComponentModel.DataAnnotations;

namespace SyreRel.API.Entities;

/// <summary>
/// گروه حساب؛ a null AppId marks a group shared by every app.
/// </summary>
public class GeneralAccountGroup : BaseEntity
{
    public int? AppId { get; set; }
    [MaxLength(200)]
    public string Title { get; set; } = string.Empty;
    public GeneralAccountGroupType AccountType { get; set; }

    public List<GeneralAccount> GeneralAccounts { get; set; } = [];
}
