// Stand-in for the platform's sign-in library: keeps a user's session at the identity provider alive.
using System.Security.Claims;

namespace Cosmos.Authentication.OpenIdConnect;

public interface IIpServiceSessionManager
{
    Task EnsureSession(ClaimsIdentity identity);
}
