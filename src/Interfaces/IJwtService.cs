/*
 * Creates JWTs for integrated apps and reads claims, including a nullable name identifier, from
 * token strings.
 */
using SyreRel.API.Entities;
using SyreRel.API.Models;

namespace SyreRel.API.Interfaces;

public interface IJwtService
{
    public JwtToken CreateToken(IntegratedApp app);
    int? GetNameIdentifierByToken(string token);
    string GetClaim(string token, string claimType);
}
