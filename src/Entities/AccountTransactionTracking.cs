using SyreRel.API.Entities.Common;

namespace SyreRel.API.Entities;

/// <summary>
/// Tracks the accounting object of a transaction; CustomObjectId copies the object's number.
/// </summary>
public class AccountTransactionTracking : BaseEntity
{
    public int AccountTransactionObjectId { get; set; }
    public int? CustomObjectId { get; set; }
}
