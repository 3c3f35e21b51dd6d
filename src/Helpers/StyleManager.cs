/*
 * Produces app-relative URLs for the third-party, theme, variable and font stylesheets, each
 * suffixed with a cache-busting query that holds the assembly file version.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.Routing;
using System.Threading.Tasks;
using WE.Flow.Html.Models;

namespace WE.Flow.Html.Helpers;

public class StyleManager
{
    private readonly IUrlHelper _urlHelper;
    private readonly ThemeManager _themeManager;
    public StyleManager(IUrlHelperFactory urlHelperFactory, IActionContextAccessor actionContextAccessor, ThemeManager themeManager)
    {
        // The URL helper is created once, from the action context current at construction, and
        // every later ~ path resolves against that context.
        _urlHelper = urlHelperFactory.GetUrlHelper(actionContextAccessor.ActionContext);
        _themeManager = themeManager;
    }

    private static string GetCacheBusterString()
    {
        // A new assembly file version gives every returned URL a different query string.
        return "?bust=" + VersionHelper.GetVersion();
    }

    internal string GetThirdPartyCSSPath()
    {
        var relativePath = "~/dist/styles/3pps.css";
        return _urlHelper.Content(relativePath) + GetCacheBusterString();
    }

    internal async Task<string> GetCurrentThemeCSSPathAsync()
    {
        var theme = await _themeManager.GetCurrentThemeAsync().ConfigureAwait(false);
        // The file name follows the theme id: id classic gives
        // ~/dist/styles/index-theme-classic.css?bust= plus the version, with ~ mapped to the app
        // path base.
        var relativePath = "~/dist/styles/index-theme-" + theme.Id + ".css";

        return _urlHelper.Content(relativePath) + GetCacheBusterString();
    }

    internal string GetStandardThemeCSSPath()
    {
        // The standard and classic paths ignore the user's selection and always name those two
        // fixed themes.
        var theme = _themeManager.GetStandardTheme();
        var relativePath = "~/dist/styles/index-theme-" + theme.Id + ".css";

        return _urlHelper.Content(relativePath) + GetCacheBusterString();
    }

    internal string GetClassicThemeCSSPath()
    {
        var theme = _themeManager.GetClassicTheme();
        var relativePath = "~/dist/styles/index-theme-" + theme.Id + ".css";

        return _urlHelper.Content(relativePath) + GetCacheBusterString();
    }

    internal string GetCSSVariablePath()
    {
        var relativePath = "~/dist/styles/css_variables.css";
        return _urlHelper.Content(relativePath) + GetCacheBusterString();
    }

    internal string GetFontCSSPath()
    {
        var relativePath = "~/dist/styles/fonts.css";
        return _urlHelper.Content(relativePath) + GetCacheBusterString();
    }
}
