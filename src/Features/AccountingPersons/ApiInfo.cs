/*
 * Holds the tag label and base route prefix for accounting person endpoints.
 */
using SyreRel.API.Features.Report;

namespace SyreRel.API.Features.AccountingPersons;

public static class ApiInfo
{
    public const string Tag = "Accounting Persons";
    public const string Prefix = "/api/AccountingPerson";
}
