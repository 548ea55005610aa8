/*
 * Holds the tag label and base route prefix for integrated app endpoints.
 */
using SyreRel.API.Features.Report;

namespace SyreRel.API.Features.IntegratedApps;

public static class ApiInfo
{
    public const string Tag = "Integrated Apps";
    public const string Prefix = "/api/IntegratedApp";
}
