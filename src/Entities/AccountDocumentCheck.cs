using SyreRel.API.Entities.Common;

namespace SyreRel.API.Entities;

/// <summary>
/// A check used by a document.
/// </summary>
public class AccountDocumentCheck : BaseEntity
{
    public int AccountDocumentId { get; set; }
    public int CheckId { get; set; }

    public AccountDocument AccountDocument { get; set; } = null!;
    public Check Check { get; set; } = null!;
}
