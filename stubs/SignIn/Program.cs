// Stand-in for the sign-in service that issues the API's tokens; that service is not part of this
// code. It prints a bearer token for the app (tenant) id it is given, signed with the Jwt:Key of
// the API's settings. Usage: dotnet run --project stubs/SignIn -- <appId> [path/to/appsettings.json] [--from-app]
// --from-app adds the FromApp claim of the app's own calls, which may edit and delete automatic documents.
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

var fromApp = args.Contains("--from-app");
args = args.Where(x => x != "--from-app").ToArray();
if (args.Length < 1 || !int.TryParse(args[0], out var appId))
{
    Console.Error.WriteLine("usage: SignIn <appId> [appsettings.json] [--from-app]");
    return 1;
}

var settingsPath = args.Length > 1 ? args[1] : Path.Combine("src", "appsettings.json");
using var settings = JsonDocument.Parse(File.ReadAllText(settingsPath));
var key = settings.RootElement.GetProperty("Jwt").GetProperty("Key").GetString()!;

var identity = new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, appId.ToString())]);
if (fromApp) identity.AddClaim(new Claim("FromApp", "true"));

var token = new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
{
    Subject = identity,
    Expires = DateTime.UtcNow.AddHours(12),
    SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(key)),
        SecurityAlgorithms.HmacSha256)
});
Console.WriteLine(token);
return 0;
