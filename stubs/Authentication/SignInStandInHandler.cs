// Plain stand-in for the sign-in service (OpenID Connect): a challenge signs the user configured under SignIn:Claims
// into the default sign-in scheme and redirects back to the address asked for; a sign-out redirects to the
// RedirectUri that it is given.
using System.Security.Claims;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Cosmos.Authentication.OpenIdConnect;

public class SignInStandInHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder, IConfiguration configuration)
    : SignOutAuthenticationHandler<AuthenticationSchemeOptions>(options, logger, encoder)
{
    protected override Task<AuthenticateResult> HandleAuthenticateAsync() => Task.FromResult(AuthenticateResult.NoResult());

    protected override async Task HandleChallengeAsync(AuthenticationProperties properties)
    {
        var claims = configuration.GetSection("SignIn:Claims").GetChildren().Select(claim => new Claim(claim["Type"], claim["Value"]));
        await Context.SignInAsync(new ClaimsPrincipal(new ClaimsIdentity(claims, Scheme.Name)));
        Response.Redirect(properties.RedirectUri ?? OriginalPathBase + OriginalPath + Request.QueryString);
    }

    protected override Task HandleSignOutAsync(AuthenticationProperties properties)
    {
        Response.Redirect(properties?.RedirectUri ?? "/");
        return Task.CompletedTask;
    }
}
