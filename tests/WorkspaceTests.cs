/*
 * Each workspace test signs in on its own TestApp, changes state through a workspace endpoint or a
 * meta key, and reads the result back from GetWorkspace or a small endpoint. Defaults for a fresh
 * app, such as the evrilia theme, a zero inactivity timeout and an empty role blacklist, are fixed
 * by the first test. Later tests compare against those defaults.
 */
using System.Net;
using System.Net.Http.Json;
using Newtonsoft.Json.Linq;

namespace WE.Flow.Html.Tests;

public class WorkspaceTests
{
    [Fact]
    public async Task GetWorkspace_BuildsTheManifestFromClaimsMetaAndTranslations()
    {
        using var app = new TestApp();
        var client = await app.SignInAsync();
        // These two values are set after sign-in and must still show up in the next workspace,
        // together with the version text and the product-selector flag.
        await app.SetMetaAsync("FlowHtml.Translations.WeekLetter", "W");
        await app.SetMetaAsync("Common.Features.FlowHtml_ProductSelector", "true");

        var workspace = await TestApp.GetWorkspaceAsync(client);

        Assert.Equal("1001", (string)workspace["userId"]);
        Assert.Equal("Jane Doe", (string)workspace["userName"]);
        // Themes are listed evrilia first, then classic, and a fresh app selects evrilia.
        Assert.Equal(["evrilia", "classic"], workspace["themes"].Select(theme => (string)theme["id"]));
        Assert.Equal("evrilia", (string)workspace["selectedTheme"]);
        Assert.Equal("Public", (string)workspace["runtimeContext"]);
        // Without the IdentityWeb feature, the logout address points at the idpweb page;
        // LogoutUrl_IsTheIdentityWebsWhereThatFeatureIsOn shows the other case.
        Assert.Equal("http://localhost:5000/idpweb/Logout.aspx", (string)workspace["logoutUrl"]);
        Assert.Empty(workspace["roleBlacklist"]);
        // The "W" here is the WeekLetter translation set above, joined to the week number.
        Assert.Equal("1.0 (W50)", (string)workspace["systemVersion"]);
        // With the inactivity feature unset, the timeout is 0; InactivityTimeouts_FollowTheActor
        // turns it on.
        Assert.Equal(0, (int)workspace["inactivityTimeout"]);
        Assert.Equal("FlowHtml.ModuleSelector", (string)workspace["userContextTabManifests"].Single()["id"]);
        Assert.True((bool)workspace["useProductSelector"]);
        // metaConfigs is an array of trees: the first holds the FlowHtml keys, one holds the
        // Common keys, and the last holds the Public addresses.
        var metaConfigs = workspace["metaConfigs"];
        Assert.Equal("W", (string)metaConfigs[0]["FlowHtml"]["Translations"]["WeekLetter"]);
        Assert.Equal("true", (string)metaConfigs.Single(tree => tree["Common"] is not null)["Common"]["Features"]["FlowHtml_ProductSelector"]);
        Assert.Equal("http://localhost:5000/", (string)metaConfigs.Last()["Public"]["Address"]["we_flow3_Public"]);
    }

    [Fact]
    public async Task SelectedProduct_IsSavedSeenAndCleared()
    {
        using var app = new TestApp();
        var client = await app.SignInAsync();

        await client.PostAsJsonAsync("/api/Workspace/SaveSelectedProduct", new { Id = "p1" });
        Assert.Equal("p1", (string)(await TestApp.GetWorkspaceAsync(client))["selectedProduct"]["id"]);
        // HasSelectedProduct answers with a bare "true" or "false" string.
        Assert.Equal("true", await client.GetStringAsync("/api/Workspace/HasSelectedProduct"));

        await client.DeleteAsync("/api/Workspace/ClearSelectedProduct");
        Assert.Equal("false", await client.GetStringAsync("/api/Workspace/HasSelectedProduct"));
    }

    [Fact]
    public async Task SingleModuleMode_IsEnteredAndLeft()
    {
        using var app = new TestApp();
        var client = await app.SignInAsync();

        // The module id posted here is what the workspace reports as singleModule.
        await client.PostAsJsonAsync("/api/Workspace/EnterSingleModuleMode", new { Id = "m1" });
        Assert.Equal("m1", (string)(await TestApp.GetWorkspaceAsync(client))["singleModule"]);

        // Exiting takes no body, so null is posted.
        await client.PostAsync("/api/Workspace/ExitSingleModuleMode", null);
        // After the exit, singleModule reads as null rather than the old id.
        Assert.Null((string)(await TestApp.GetWorkspaceAsync(client))["singleModule"]);
    }

    [Fact]
    public async Task SelectTheme_IsSeenInTheWorkspaceAndTheStyleSheet()
    {
        using var app = new TestApp();
        var client = await app.SignInAsync();

        await client.PostAsJsonAsync("/api/Workspace/SelectTheme", new { Id = "classic" });

        Assert.Equal("classic", (string)(await TestApp.GetWorkspaceAsync(client))["selectedTheme"]);
        // The chosen theme also changes where /Styles/Theme redirects, not only the workspace
        // value.
        Assert.StartsWith("/dist/styles/index-theme-classic.css?bust=", (await client.GetAsync("/Styles/Theme")).Headers.Location.OriginalString);
    }

    [Fact]
    public async Task SelectTheme_RefusesAnUnknownId()
    {
        using var app = new TestApp();
        var client = await app.SignInAsync();

        var response = await client.PostAsJsonAsync("/api/Workspace/SelectTheme", new { Id = "barbie" });

        // An id outside the listed themes fails, and the selection stays at the default evrilia.
        Assert.False(response.IsSuccessStatusCode);
        Assert.Equal("evrilia", (string)(await TestApp.GetWorkspaceAsync(client))["selectedTheme"]);
    }

    [Fact]
    public async Task SaveBlacklist_IsSeenInTheWorkspace()
    {
        using var app = new TestApp();
        var client = await app.SignInAsync();

        // The body is a bare array of role names, and the workspace returns them in the order they
        // were saved.
        await client.PostAsJsonAsync("/api/Workspace/SaveBlacklist", new[] { "role1", "role2" });

        Assert.Equal(["role1", "role2"], (await TestApp.GetWorkspaceAsync(client))["roleBlacklist"].Values<string>());
    }

    [Fact]
    public async Task WhoAmI_GivesTheSignedInUsersId()
    {
        using var app = new TestApp();
        var client = await app.SignInAsync();

        Assert.Equal("1001", await client.GetStringAsync("/api/Workspace/WhoAmI"));
    }

    [Fact]
    public async Task InactivityTimeouts_FollowTheActor()
    {
        // The Professional actor reads the Professional settings 30, 5 and 2; the Client actor
        // reads the Citizen settings 10 and 1, and gets 0 for the unsaved dialog because no
        // Citizen key for it is set.
        foreach (var (actor, expected) in new[] { ("Actor_Professional", new[] { 30, 5, 2 }), ("Actor_Client", new[] { 10, 1, 0 }) })
        {
            // A separate app per actor gives each run its own meta file and signed-in user.
            using var app = new TestApp(actor);
            var client = await app.SignInAsync();
            // Without this flag all three timeouts stay 0, as in the first workspace test, even
            // when the settings are stored.
            await app.SetMetaAsync("Common.Features.Flow3_InactivityTimeout", "true");
            await app.SetMetaAsync("Flow3Meta.Settings.InactivityTimeoutProfessional", "30");
            await app.SetMetaAsync("Flow3Meta.Settings.InactivityDialogTimeoutProfessional", "5");
            await app.SetMetaAsync("Flow3Meta.Settings.InactivityDialogTimeoutUnsavedProfessional", "2");
            await app.SetMetaAsync("Flow3Meta.Settings.InactivityTimeoutCitizen", "10");
            await app.SetMetaAsync("Flow3Meta.Settings.InactivityDialogTimeoutCitizen", "1");

            var workspace = await TestApp.GetWorkspaceAsync(client);

            Assert.Equal(expected, new[] { "inactivityTimeout", "inactivityDialogTimeout", "inactivityDialogTimeoutUnsaved" }.Select(name => (int)workspace[name]));
        }
    }

    [Fact]
    public async Task LogoutUrl_IsTheIdentityWebsWhereThatFeatureIsOn()
    {
        using var app = new TestApp();
        var client = await app.SignInAsync();
        await app.SetMetaAsync("Common.Features.System_IdentityWebAuthentication", "true");

        // With the feature on, the logout address moves to this app's own /Logout, the endpoint
        // that signs out and redirects to the identity web.
        Assert.Equal("http://localhost/Logout", (string)(await TestApp.GetWorkspaceAsync(client))["logoutUrl"]);
    }
}
