/*
 * Holds the tag label and base route prefix for report endpoints.
 */
namespace SyreRel.API.Features.Report;

public static class ApiInfo
{
    public const string Tag = "Report";
    public const string Prefix = "/api/report";
}
