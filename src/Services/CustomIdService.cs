/*
 * Hands out sequential custom numbers for accounting objects, persons and account documents by
 * taking the current maximum CustomId in a scope and adding one. Objects and persons are numbered
 * per app. Documents are numbered per app and financial year. Objects can also have one custom id,
 * or null, written to a batch of records.
 */
using SyreRel.API.Data.Repository;
using SyreRel.API.Entities;
using SyreRel.API.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace SyreRel.API.Services;

public class CustomIdService : ICustomIdService
{
    private readonly IRepository<AccountDocument> repo;
    private readonly IRepository<AccountingPerson> personRepo;
    private readonly IRepository<AccountingObject> accRepo;

    public CustomIdService(IRepository<AccountDocument> repo,
        IRepository<AccountingPerson> personRepo, IRepository<AccountingObject> accRepo)
    {
        this.repo = repo;
        this.personRepo = personRepo;
        this.accRepo = accRepo;
    }

    /// <summary>
    /// MaxAsync over the nullable CustomId gives null when there are no rows or every value is
    /// null, so numbering starts at 1. Existing 3 and 7 give 8. Gaps are not filled.
    /// </summary>
    public async ValueTask<int> GetNewAccountingObjectId(int appId)
    {
        var lastObj = await accRepo.QueryAsNoTracking.Where(x => x.AppId == appId)
            .MaxAsync(x => x.CustomId);
        if (lastObj is null)
            return 1;
        return lastObj.Value + 1;
    }

    public async Task SetAccountingObjectCustomId(List<int> ids, int? customId)
    {
        // Uses the tracked query so the assignments are saved. Ids with no matching row are
        // ignored, and every match gets the same value.
        var objects = await accRepo.Query.Where(x => ids.Contains(x.Id)).ToListAsync();
        objects.ForEach(x => x.CustomId = customId);
        await accRepo.SaveChangesAsync();
    }

    /// <summary>
    /// The count restarts for each financial year, so a new year's first document gets 1.
    /// </summary>
    public async ValueTask<int> GetNewAccountDocumentId(int appId, int fYearId)
    {
        var lastDoc = await repo.QueryAsNoTracking
            .Where(x => x.AppId == appId && x.FinancialYearId == fYearId)
            .MaxAsync(x => x.CustomId);
        if (lastDoc is null)
            return 1;

        return lastDoc.Value + 1;
    }

    public async ValueTask<int> GetNewAccountingPersonId(int appId)
    {
        var lastDoc = await personRepo.QueryAsNoTracking
            .Where(x => x.AppId == appId)
            .MaxAsync(x => x.CustomId);

        if (lastDoc is null)
            return 1;

        return lastDoc.Value + 1;
    }
}
