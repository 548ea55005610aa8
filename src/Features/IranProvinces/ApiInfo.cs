/*
 * Holds the tag label and base route prefix for province endpoints.
 */
using SyreRel.API.Features.Report;

namespace SyreRel.API.Features.IranProvinces;

public static class ApiInfo
{
    public const string Tag = "Iran Provinces";
    public const string Prefix = "/api/IranProvince";
}
