/*
 * Declares generic EF Core data access for IEntity types: tracked, no-tracking and split-query
 * views of the set, the Database facade, and add, update and remove calls taking a saveNow flag
 * (default true) beside a separate SaveChangesAsync.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using SyreRel.API.Entities.Common;

namespace SyreRel.API.Data.Repository;

public interface IRepository<T>
    where T : class, IEntity
{
    IQueryable<T> QueryAsNoTracking { get; }
    IQueryable<T> Query { get; }

    IQueryable<T> QueryAsNoTrackingSplitQuery { get; }

    DatabaseFacade Database { get; }

    Task<T> AddAsync(T entity, bool saveNow = true);
    Task<IEnumerable<T>> AddRangeAsync(List<T> entity, bool saveNow = true);

    Task UpdateAsync(T entity, bool saveNow = true);

    Task<bool> RemoveAsync(T entity, bool saveNow = true);
    Task<bool> RemoveRangeAsync(IEnumerable<T> entities, bool saveNow = true);

    Task<T> GetByIdAsync(params object[] ids);

    Task<int> SaveChangesAsync();
}
