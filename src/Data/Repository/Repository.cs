/*
 * Generic Entity Framework Core repository for one entity type over a single shared
 * ApplicationDbContext. Add, update and remove calls stage changes on that context and save at
 * once unless saveNow is false. With saveNow false, the caller batches several calls and persists
 * them with one SaveChangesAsync. Queries return IQueryable so callers can compose them further.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using SyreRel.API.Entities.Common;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace SyreRel.API.Data.Repository;

public class Repository<T>(ApplicationDbContext context) : IRepository<T> where T : class, IEntity
{
    protected readonly ApplicationDbContext Context = context;

    public async Task<T> AddAsync(T entity, bool saveNow = true)
    {
        await Context.AddAsync(entity);
        if (saveNow)
            await Context.SaveChangesAsync();
        return entity;
    }

    /// <summary>
    /// Returns the same list it was given; after a save, EF Core fills store-generated keys on
    /// those entities.
    /// </summary>
    public async Task<IEnumerable<T>> AddRangeAsync(List<T> entity, bool saveNow = true)
    {
        await Context.AddRangeAsync(entity);
        if (saveNow)
            await Context.SaveChangesAsync();
        return entity;
    }

    public async Task UpdateAsync(T entity, bool saveNow = true)
    {
        Context.Update(entity);
        if (saveNow)
            await Context.SaveChangesAsync();
    }

    public async Task<bool> RemoveAsync(T entity, bool saveNow = true)
    {
        Context.Remove(entity);
        // When saving, true means at least one row was written; without saving, true is returned
        // unchecked.
        if(saveNow)
        return await Context.SaveChangesAsync()>0;
        return true;
    }

    public async Task<bool> RemoveRangeAsync(IEnumerable<T> entities, bool saveNow = true)
    {
        Context.RemoveRange(entities);
        if (saveNow)
            return await Context.SaveChangesAsync() > 0;
        return true;
    }

   

    public async Task<T> GetByIdAsync(params object[] ids)
    {
        // FindAsync checks tracked entities before querying; for composite keys, ids must follow
        // the key's declared order.
        return await Context.Set<T>().FindAsync(ids);
    }


    public IQueryable<T> QueryAsNoTracking => Context.Set<T>().AsNoTracking();

    public IQueryable<T> Query => Context.Set<T>();
    /// <summary>
    /// Split query loads included collections in separate SQL statements rather than one joined
    /// query.
    /// </summary>
    public IQueryable<T> QueryAsNoTrackingSplitQuery => Context.Set<T>().AsSplitQuery().AsNoTracking();

   

    public Task<int> SaveChangesAsync()
    {
        return Context.SaveChangesAsync();
    }

    public DatabaseFacade Database => context.Database;
}
