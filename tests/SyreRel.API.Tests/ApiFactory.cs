using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using SyreRel.API.Data;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SyreRel.API.Tests;

/// <summary>
/// Boots the program through its own Program against a fresh test database.
/// </summary>
public class ApiFactory : WebApplicationFactory<Program>
{
    private static int _nextAppId = 100;

    public ApiFactory()
    {
        using var scope = Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        context.Database.EnsureDeleted();
        context.Database.EnsureCreated();
        // Certificates that an earlier run wrote under the same app ids go too.
        if (Directory.Exists("TaxCertificates"))
            Directory.Delete("TaxCertificates", true);
    }

    protected override void ConfigureWebHost(IWebHostBuilder builder) =>
        builder.UseSetting("ConnectionStrings:DefaultConnection",
            "Host=localhost;Port=5432;Database=syrerel_tests;Username=postgres;Password=postgres");

    /// <summary>
    /// A tenant id no other test uses.
    /// </summary>
    public static int NewAppId() => Interlocked.Increment(ref _nextAppId);

    public HttpClient ClientFor(int appId, bool fromApp = false)
    {
        var client = CreateClient();
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token(appId, fromApp));
        return client;
    }

    private string Token(int appId, bool fromApp)
    {
        var key = Services.GetRequiredService<IConfiguration>()["Jwt:Key"]!;
        var identity = new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, appId.ToString())]);
        if (fromApp) identity.AddClaim(new Claim("FromApp", "true"));
        return new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
        {
            Subject = identity,
            SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(key)),
                SecurityAlgorithms.HmacSha256)
        });
    }

    /// <summary>
    /// A service scope of the program's container, signed in as the app as a request would be.
    /// </summary>
    public IServiceScope ScopeFor(int appId)
    {
        var scope = Services.CreateScope();
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext
        {
            User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, appId.ToString())], "Bearer")),
            RequestServices = scope.ServiceProvider
        };
        return scope;
    }

    /// <summary>
    /// Runs work on the program's own context in a scope of its own.
    /// </summary>
    public async Task<T> WithContext<T>(Func<ApplicationDbContext, Task<T>> work)
    {
        using var scope = Services.CreateScope();
        return await work(scope.ServiceProvider.GetRequiredService<ApplicationDbContext>());
    }
}

[CollectionDefinition(Name)]
public class ApiCollection : ICollectionFixture<ApiFactory>
{
    public const string Name = "api";
}

/// <summary>
/// Reads the API's response envelope.
/// </summary>
public static class ApiJson
{
    public static async Task<(int Status, JsonElement Data, string[] Errors, string? Message)> Read(this HttpResponseMessage response)
    {
        var body = await response.Content.ReadFromJsonAsync<JsonElement>();
        var errors = body.GetProperty("errors").ValueKind == JsonValueKind.Array
            ? body.GetProperty("errors").EnumerateArray().Select(x => x.GetString()!).ToArray()
            : [];
        return ((int)response.StatusCode, body.GetProperty("data"), errors, body.GetProperty("message").GetString());
    }
}
