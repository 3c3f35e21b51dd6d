// Plain stand-in for the identity provider's session service: one session a user in memory, made at the first
// heartbeat and refreshed by each after it.
using System.Collections.Concurrent;
using System.Security.Claims;
using Microsoft.Extensions.Logging;

namespace Cosmos.Authentication.OpenIdConnect;

public class IpServiceSessionManager(ILogger<IpServiceSessionManager> logger) : IIpServiceSessionManager
{
    private readonly ConcurrentDictionary<string, DateTimeOffset> _sessions = new();

    public Task EnsureSession(ClaimsIdentity identity)
    {
        var made = _sessions.TryAdd(identity.Name, DateTimeOffset.UtcNow);
        _sessions[identity.Name] = DateTimeOffset.UtcNow;
        logger.LogInformation(made ? "Session made for {User}" : "Session refreshed for {User}", identity.Name);
        return Task.CompletedTask;
    }
}
