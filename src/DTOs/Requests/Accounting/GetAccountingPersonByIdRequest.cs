/*
 * Carries only the id of the accounting person to fetch.
 */
namespace SyreRel.API.DTOs.Requests.Accounting;

public class GetAccountingPersonByIdRequest
{
    public int Id { get; set; }
}
