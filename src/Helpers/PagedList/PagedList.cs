/*
 * Turns database queries or in-memory lists into one page of items plus PagedListInfo metadata.
 * Each ToPagedList overload defaults a null page to 1 and a null page size to 50. It counts the
 * whole source, derives total pages by ceiling division, then skips and takes the requested page.
 * The query overloads run the count and the page fetch as two separate async database calls.
 * AddExtraData wraps an existing page with an extra payload.
 */
using System.Linq.Expressions;
using Mapster;
using Microsoft.EntityFrameworkCore;

// ReSharper disable once CheckNamespace
namespace SyreRel.API.Helpers.PagedList;

public class PagedList<T>
{
    public List<T> List { get; set; } = new();
    public PagedListInfo Pagination { get; set; } = new();
}

public static class PagedListExtensions
{
    /// <summary>
    /// Loads source entities for the page, then maps them to TDest with Mapster in memory after the
    /// query has run.
    /// </summary>
    public static async Task<PagedList<TDest>> ToPagedList<TSource, TDest>(
        this IQueryable<TSource> source,
        int? page = 1, int? pageSize = 50)
    {
        page ??= 1;
        pageSize ??= 50;
                
        // Counting before paging makes TotalCount cover every matching row, not just the returned
        // page.
        var totalCount = await source.CountAsync();
                
        var paginationMetadata = new PagedListInfo
        {
            PageNumber = page,
            TotalCount = totalCount,
            PageSize = pageSize
        };
        // Example: 101 rows with page size 50 gives 101 / 50.0 = 2.02, rounded up to 3 pages; 0
        // rows gives 0 pages.
        var totalPages = (int)Math.Ceiling(totalCount / (double)paginationMetadata.PageSize);
        paginationMetadata.TotalPages = totalPages;
                
        // Page 1 skips 0 rows; page 3 with size 50 skips 100 and takes at most 50. A page past the
        // end yields an empty list, while the metadata still reports the requested page number.
        var sourceDataList = await source
            .Skip((page.Value - 1) * paginationMetadata.PageSize.Value)
            .Take(paginationMetadata.PageSize.Value)
            .ToListAsync();
                
        return new PagedList<TDest>
        {
            List = sourceDataList.Adapt<List<TDest>>(),
            Pagination = paginationMetadata
        };
    }
    /// <summary>
    /// Same steps without mapping, for queries already shaped as the output type.
    /// </summary>
    public static async Task<PagedList<TDest>> ToPagedList<TDest>(
        this IQueryable<TDest> source,
        int? page = 1, int? pageSize = 50)
    {
        page ??= 1;
        pageSize ??= 50;
                
        var totalCount = await source.CountAsync();
                
        var paginationMetadata = new PagedListInfo
        {
            PageNumber = page,
            TotalCount = totalCount,
            PageSize = pageSize
        };
        var totalPages = (int)Math.Ceiling(totalCount / (double)paginationMetadata.PageSize);
        paginationMetadata.TotalPages = totalPages;
                
        var sourceDataList = await source
            .Skip((page.Value - 1) * paginationMetadata.PageSize.Value)
            .Take(paginationMetadata.PageSize.Value)
            .ToListAsync();
                
        return new PagedList<TDest>
        {
            List = sourceDataList,
            Pagination = paginationMetadata
        };
    }
    /// <summary>
    /// In-memory variant: counts the list directly and pages with LINQ to Objects. It awaits
    /// nothing, so its task completes synchronously.
    /// </summary>
    public static async Task<PagedList<TDest>> ToPagedList<TDest>(
        this List<TDest> source,
        int? page = 1, int? pageSize = 50)
    {
        page ??= 1;
        pageSize ??= 50;

        var totalCount = source.Count;
                
        var paginationMetadata = new PagedListInfo
        {
            PageNumber = page,
            TotalCount = totalCount,
            PageSize = pageSize
        };
        var totalPages = (int)Math.Ceiling(totalCount / (double)paginationMetadata.PageSize);
        paginationMetadata.TotalPages = totalPages;
                
        var sourceDataList = source
            .Skip((page.Value - 1) * paginationMetadata.PageSize.Value)
            .Take(paginationMetadata.PageSize.Value)
            .ToList();
                
        return new PagedList<TDest>
        {
            List = sourceDataList,
            Pagination = paginationMetadata
        };
    }

    
    /// <summary>
    /// Applies the selector inside the query before Skip and Take, so the page is fetched already
    /// projected to TDest.
    /// </summary>
    public static async Task<PagedList<TDest>> ToPagedList<TSource, TDest>(
        this IQueryable<TSource> source,
        Expression<Func<TSource, TDest>> selector,
        int? page = 1, int? pageSize = 50)
    {
        page ??= 1;
        pageSize ??= 50;
                
        var totalCount = await source.CountAsync();
                
        var paginationMetadata = new PagedListInfo
        {
            PageNumber = page,
            TotalCount = totalCount,
            PageSize = pageSize
        };
        var totalPages = (int)Math.Ceiling(totalCount / (double)paginationMetadata.PageSize);
        paginationMetadata.TotalPages = totalPages;
                
        var sourceDataList = await source
            .Select(selector)
            .Skip((page.Value - 1) * paginationMetadata.PageSize.Value)
            .Take(paginationMetadata.PageSize.Value)
            .ToListAsync();
                
        return new PagedList<TDest>
        {
            List = sourceDataList.Adapt<List<TDest>>(),
            Pagination = paginationMetadata
        };
    }
    
    /// <summary>
    /// Copies the list reference and the metadata object, so the result shares the same item list
    /// as the original page.
    /// </summary>
    public static PagedListWithExtraData<TList, TExtraData> AddExtraData<TList, TExtraData>(
        this PagedList<TList> pagedList, 
        TExtraData extraData)
    {
        return new PagedListWithExtraData<TList, TExtraData>
        {
            List = pagedList.List,
            Pagination = pagedList.Pagination,
            ExtraData = extraData
        };
    }
}

public class PagedListWithExtraData<T, TExtraData> : PagedList<T>
{
    /// <summary>
    /// Because the property is required, every object initializer must set it, as AddExtraData
    /// does.
    /// </summary>
    public required TExtraData ExtraData { get; set; }
}
