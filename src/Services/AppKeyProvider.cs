/*
 * Returns a new random HMAC-SHA256 key, Base64-encoded, taken from a freshly created HMACSHA256
 * instance.
 */
using System.Security.Cryptography;
using SyreRel.API.Interfaces;

namespace SyreRel.API.Services;

public class AppKeyProvider : IAppKeyProvider
{
    public string GenerateKey()
    {
        var key = new HMACSHA256();

        var privateKey = Convert.ToBase64String(key.Key);
        return privateKey;
    }
}
