/*
 * Signs the user out of the OpenIdConnect and WESECookie schemes at /Logout, even for anonymous
 * callers. It then redirects to a URI supplied by the identity helper.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using WE.Flow.Html.Helpers;

namespace WE.Flow.Html.Controllers;

[AllowAnonymous]
[Route("Logout")]
public class LogoutController : Controller
{
	private IdentityWebHelperLite identityWebHelper;

    public LogoutController( IdentityWebHelperLite identityWebHelper )
        => this.identityWebHelper = identityWebHelper;

    [Route("")]
	public async Task<IActionResult> Index()
	{
		var props = new AuthenticationProperties()
		{
			RedirectUri = await identityWebHelper.GetLogOutRedirectUriAsync()
		};

		// Both schemes are named so that the local cookie and the OpenID Connect session are each
		// signed out.
		return SignOut( props, 
			"OpenIdConnect",
			"WESECookie" );
	}
}
