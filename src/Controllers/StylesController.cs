/*
 * Serves stylesheets as redirects for authenticated users. Each action asks StyleManager for a CSS
 * path (third-party, current theme or standard theme) and redirects there. Before that it sets
 * headers that stop the redirect response from being cached, so a changed path takes effect on the
 * next request.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using WE.Flow.Html.Helpers;

namespace WE.Flow.Html.Controllers;

[Authorize]
[Route("[controller]/[action]")]
public class StylesController : Controller
{
    private readonly StyleManager _styleManager;

    public StylesController(StyleManager styleManager)
    {
        _styleManager = styleManager;
    }

    private void PreventCachingOfRedirect()
    {
        // Set headers to prevent caching of this redirect
        Response.Headers.CacheControl = "no-cache, no-store, must-revalidate";
        Response.Headers.Pragma = "no-cache";
        Response.Headers.Expires = "0";
    }

    public IActionResult ThirdParty()
    {
        PreventCachingOfRedirect();
        return Redirect(_styleManager.GetThirdPartyCSSPath());
    }

    public async Task<IActionResult> Theme()
    {
        // The headers are set before the asynchronous lookup, so they are on the response whatever
        // path is returned.
        PreventCachingOfRedirect();

        return Redirect(await _styleManager.GetCurrentThemeCSSPathAsync());
    }

    public IActionResult StandardTheme()
    {
        PreventCachingOfRedirect();

        return Redirect(_styleManager.GetStandardThemeCSSPath());
    }
}
