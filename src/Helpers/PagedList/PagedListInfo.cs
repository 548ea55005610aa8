/*
 * Pagination metadata sent alongside a page of items; the ToPagedList extensions fill every field,
 * with TotalPages derived from the count and the size.
 */
using Microsoft.AspNetCore.Mvc;
using System.Text.Json.Nodes;

// ReSharper disable once CheckNamespace
namespace SyreRel.API.Helpers.PagedList;

[ProducesResponseType(typeof(JsonObject), StatusCodes.Status200OK)]
public class PagedListInfo
{
    public int? TotalCount { get; set; }
    public int? PageSize { get; set; }
    public int? TotalPages { get; set; }
    public int? PageNumber { get; set; }
}
