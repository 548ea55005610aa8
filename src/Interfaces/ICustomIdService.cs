namespace SyreRel.API.Interfaces;

public interface ICustomIdService
{
    /// <summary>
    /// Document ids are numbered per app and financial year, so the same number can repeat across
    /// years.
    /// </summary>
    ValueTask<int> GetNewAccountDocumentId(int appId,int fYearId);
    /// <summary>
    /// Person and object ids are numbered per app only.
    /// </summary>
    ValueTask<int> GetNewAccountingPersonId(int appId);
    ValueTask<int> GetNewAccountingObjectId(int appId);
    /// <summary>
    /// Gives customId to the accounting objects with the given ids.
    /// </summary>
    Task SetAccountingObjectCustomId(List<int> ids, int? customId);
}
