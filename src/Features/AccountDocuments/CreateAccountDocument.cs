/*
 * Exposes an authenticated POST endpoint that hands the request body to the account document
 * service and maps its result to an HTTP response, retrying the whole call when it throws. A null
 * id from the service means validation failed, so the validation result is returned as a bad
 * request; otherwise the new document id and its account id are returned together.
 */
using Microsoft.AspNetCore.Mvc;
using SyreRel.API.Abstractions;
using SyreRel.API.DTOs.Requests.Accounting;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Features.AccountDocuments;

public static class CreateAccountDocument
{
    public class EndPoint : BaseEndpoint, IEndpoint
    {
        public void MapEndpoint(IEndpointRouteBuilder app)
            => app.MapPost("/api/AccountDocument", async (IAccountDocumentService service,
                    [FromBody] CreateAccountDocumentDto request) =>
                {
                    const int maxRetries = 3;
                    var retryCount = 0;

                    while (true)
                    {
                        try
                        {
                            var (id, accountId, validationResult) = await service.CreateAccountDocumentAsync(request);

                            if (id == null) return BadRequest(validationResult);

                            return Ok(new { AccountDocumentId = id, AccountId = accountId });
                        }
                        catch (Exception)
                        {
                            // With maxRetries at 3 the call runs at most four times, one second
                            // apart, and the fourth exception is rethrown with its original stack.
                            if (++retryCount <= maxRetries)
                            {
                                await Task.Delay(1000);
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }
                })
                .RequireAuthorization()
                .WithTags("Account Documents");
    }
}
