namespace SyreRel.API.Models;

/// <summary>
/// A token issued by the sign-in service (see IJwtService).
/// </summary>
public class JwtToken;
