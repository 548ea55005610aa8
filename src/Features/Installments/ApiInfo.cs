/*
 * Holds the tag label and base route prefix for installment endpoints.
 */
using SyreRel.API.Features.Report;

namespace SyreRel.API.Features.Installments;

public static class ApiInfo
{
    public const string Tag = "Installments";
    public const string Prefix = "/api/Installment";
}
