/*
 * Request parameter types with a page number that defaults to 1 and a page size whose setter only
 * lowers the stored value. Callers can shrink the default but never raise it.
 * PagedListCenterParams starts at 50 and needs a strictly smaller value, while the other two start
 * at 100 and also accept an equal value.
 */
using System.ComponentModel.DataAnnotations;
using SyreRel.API.Entities.Common;

// ReSharper disable once CheckNamespace
namespace SyreRel.API.Helpers.PagedList;

public class PagedListCenterParams : BaseCenterDto
{
    private const int DefaultPageSize = 50;
    private int _pageSize = DefaultPageSize;
    public int? PageSize
    {
        get => _pageSize;
        set
        {
            // A null value compares false and is ignored. Example: setting 20 stores 20, and a
            // later 40 is ignored because it exceeds 20.
            if (value < _pageSize)
                _pageSize = value!.Value;
        }
    }
    public int? PageNumber { get; set; } = 1;
}

public abstract class PagedParamData
{
    private const int DefaultPageSize = 100;
    private int _pageSize = DefaultPageSize;
    [Range(1, int.MaxValue)]
    public int? PageSize
    {
        get => _pageSize;
        set
        {
            if (value <= _pageSize)
                _pageSize = value!.Value;
        }
    }
    [Range(1, int.MaxValue)]
    public int? PageNumber { get; set; } = 1;
}

public abstract class CenterPagedParamData : BaseCenterDto
{
    private const int DefaultPageSize = 100;
    private int _pageSize = DefaultPageSize;
    [Range(1, int.MaxValue)]
    public int? PageSize
    {
        get => _pageSize;
        set
        {
            if (value <= _pageSize)
                _pageSize = value!.Value;
        }
    }
    [Range(1, int.MaxValue)]
    public int? PageNumber { get; set; } = 1;
}
