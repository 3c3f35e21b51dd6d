/*
 * Each endpoint test starts its own TestApp on a fresh meta file and signs in a client that does
 * not follow redirects. It then checks one endpoint through status codes, headers and the log
 * messages the app captured. The installation test instead runs the installation command directly
 * against a meta store on a temporary file.
 */
using System.Net;
using System.Net.Http.Json;
using Sputnik.MetaService.Client;
using WE.Flow.Html.Installation;

namespace WE.Flow.Html.Tests;

public class EndpointTests
{
    [Fact]
    public async Task WriteLog_LogsOnlyWhatTheModulesLevelAdmits()
    {
        using var app = new TestApp();
        var client = await app.SignInAsync();
        // Only Grid gets a level here, so Chart stays unset; with "3" the test expects Error to
        // pass and Warning and None to be dropped.
        await app.SetMetaAsync("FlowHtml.WebModules.Grid.LogLevel", "3");

        async Task<HttpStatusCode> WriteAsync(string level, string module)
            => (await client.PostAsJsonAsync("/api/Log/WriteLog", new { LogType = level, ModuleKeyName = module, ModuleId = "grid-1", Message = "m", Content = level + module })).StatusCode;

        Assert.Equal(HttpStatusCode.NoContent, await WriteAsync("Error", "Grid"));
        // The entry follows the logger's "level: message [contexts]" shape: Content becomes the
        // message, and ModuleId and Message become the Source and Message contexts.
        Assert.Contains("Error: ErrorGrid [Source=grid-1, Message=m]", app.Logs);

        Assert.Equal(HttpStatusCode.NoContent, await WriteAsync("Warning", "Grid"));
        Assert.Equal(HttpStatusCode.NoContent, await WriteAsync("None", "Grid"));
        Assert.Equal(HttpStatusCode.NoContent, await WriteAsync("Emergency", "Chart"));
        // Every call answers 204 whether or not it was logged, so a dropped entry shows only as a
        // missing log; each Content value is unique, so the check can tell the calls apart.
        Assert.DoesNotContain(app.Logs, log => log.Contains("WarningGrid") || log.Contains("NoneGrid") || log.Contains("EmergencyChart"));
    }

    [Fact]
    public async Task Styles_RedirectWithoutCachingToStyleSheetsThatLoad()
    {
        using var app = new TestApp();
        var client = await app.SignInAsync();

        // Theme and StandardTheme both expect the evrilia sheet because no theme has been chosen,
        // and the workspace tests show evrilia as the default selection.
        foreach (var (action, sheet) in new[] { ("ThirdParty", "3pps"), ("Theme", "index-theme-evrilia"), ("StandardTheme", "index-theme-evrilia") })
        {
            var response = await client.GetAsync("/Styles/" + action);

            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            // With no-store, a later theme change is seen on the next request instead of a cached
            // redirect, and the bust query keeps the sheet itself from being reused.
            Assert.Contains("no-store", response.Headers.CacheControl.ToString());
            Assert.StartsWith($"/dist/styles/{sheet}.css?bust=", response.Headers.Location.OriginalString);
            // Following the Location proves the redirect points at a file that is actually served
            // as CSS.
            Assert.Equal("text/css", (await client.GetAsync(response.Headers.Location)).Content.Headers.ContentType.MediaType);
        }
    }

    [Fact]
    public async Task Heartbeat_KeepsTheSessionAlive()
    {
        using var app = new TestApp();
        var client = await app.SignInAsync();

        var response = await client.GetAsync("/Heartbeat");
        // Two heartbeats are sent so that the session entries are expected to be exactly one
        // "made" and one "refreshed" for jdoe, in that order.
        await client.GetAsync("/Heartbeat");

        Assert.Equal("text/javascript", response.Content.Headers.ContentType.MediaType);
        Assert.Equal("", await response.Content.ReadAsStringAsync());
        Assert.Equal(["Session made for jdoe", "Session refreshed for jdoe"], app.Logs.Where(log => log.StartsWith("Session")));
    }

    [Fact]
    public async Task Logout_SignsOutAndRedirectsToTheIdentityWeb()
    {
        using var app = new TestApp();
        var client = await app.SignInAsync();

        var response = await client.GetAsync("/Logout");

        Assert.Equal("http://localhost:5000/identityweb/Account/Logout", response.Headers.Location.OriginalString);
        // A cookie with an empty value in Set-Cookie is how the sign-in cookie is cleared.
        Assert.Contains(response.Headers.GetValues("Set-Cookie"), cookie => cookie.StartsWith(".AspNetCore.WESECookie=;"));
        // The same client is redirected, not answered, on its next API call, which shows that the
        // sign-in is gone.
        Assert.Equal(HttpStatusCode.Redirect, (await client.GetAsync("/api/Workspace/WhoAmI")).StatusCode);
    }

    [Fact]
    public async Task Installation_InstallsEveryEmbeddedScript()
    {
        var file = Path.GetTempFileName();
        // The store is given a file holding an empty JSON object, so every key the check finds was
        // written by the installation.
        File.WriteAllText(file, "{}");
        var store = new MetaStore(file, null);

        var result = await new PerformInstallationCommand(store).ExecuteAsync(new());

        // One step is expected for each embedded resource whose name ends in ".meta".
        var scripts = typeof(PerformInstallationCommand).Assembly.GetManifestResourceNames().Where(name => name.EndsWith(".meta"));
        Assert.Equal(scripts.Count(), result.Steps.Count);
        Assert.All(result.Steps, step => Assert.True(step.Success));
        // A second MetaStore reads the file anew, proving the installed values reached the file
        // and not only the first store's memory.
        Assert.True(new MetaStore(file, null).TryGetString("FlowHtml.Translations.WeekLetter", out _));
        File.Delete(file);
    }
}
