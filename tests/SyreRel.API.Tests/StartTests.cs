/*
 * Calls the account types endpoint over HTTP. A client from ClientFor gets status 200 and three
 * titles in a fixed order, while a plain CreateClient client is answered 401 Unauthorized.
 */
using System.Net;

namespace SyreRel.API.Tests;

[Collection(ApiCollection.Name)]
public class StartTests(ApiFactory factory)
{
    [Fact]
    public async Task Account_types_answer_with_a_token_and_refuse_without_one()
    {
        var (status, data, _, _) = await (await factory.ClientFor(7).GetAsync("/api/Accounts/Type")).Read();

        Assert.Equal(200, status);
        Assert.Equal(["بدهکار", "بستانکار", "بدهکار - بستانکار"], data.EnumerateArray().Select(x => x.GetProperty("title").GetString()));
        Assert.Equal(HttpStatusCode.Unauthorized, (await factory.CreateClient().GetAsync("/api/Accounts/Type")).StatusCode);
    }
}
