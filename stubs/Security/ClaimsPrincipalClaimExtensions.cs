// Stand-in for the platform's claims helpers.
using System.Security.Claims;

namespace Sputnik.Security.Claims;

public static class ClaimsPrincipalClaimExtensions
{
    public static bool TryFindFirstValue(this ClaimsPrincipal principal, string type, out string value)
        => (value = principal.FindFirst(type)?.Value) is not null;
}
