using SyreRel.API.Data.Repository;
using SyreRel.API.Entities;
using SyreRel.API.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace SyreRel.API.Services;

/// <summary>
/// Numbers start at 1 and are max plus one; two calls before either row is saved get the same
/// number.
/// </summary>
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

    public async ValueTask<int> GetNewAccountingObjectId(int appId)
    {
        // A nullable CustomId makes MaxAsync return null on an empty set rather than throw.
        var lastObj = await accRepo.QueryAsNoTracking.Where(x => x.AppId == appId)
            .MaxAsync(x => x.CustomId);
        if (lastObj is null)
            return 1;
        return lastObj.Value + 1;
    }

    public async Task SetAccountingObjectCustomId(int? customId)
    {
        var objects = from x in accRepo.Query
            join y in repo.Query on x.DocumentId equals y.Id
            select new { Object = x, y.AppId };
        var duplicate = await objects.GroupBy(x => new { x.Object.CustomId, x.AppId })
            .Where(g => g.Count() > 1)
            .OrderBy(g => g.Key.CustomId)
            .Select(g => g.Key)
            .FirstOrDefaultAsync();
        if (duplicate is null)
            return;

        var duplicates = await objects.Where(x => x.AppId == duplicate.AppId && x.Object.CustomId == duplicate.CustomId)
            .Select(x => x.Object)
            .ToListAsync();
        duplicates.ForEach(x => x.CustomId = customId);
        await accRepo.SaveChangesAsync();
    }

    /// <summary>
    /// Document numbers restart at 1 in each financial year.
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
