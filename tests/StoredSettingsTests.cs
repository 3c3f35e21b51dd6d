/*
 * Each test seeds a meta value in an older shape or under an older key for the signed-in user. It
 * then reads that value back through the workspace or home-config API and checks which value comes
 * out.
 */
using System.Net.Http.Json;
using Newtonsoft.Json.Linq;
using WE.Flow.Html.Contracts.Manifests;
using WE.Flow.Html.Helpers;
using WE.Flow.Html.Models;

namespace WE.Flow.Html.Tests;

/// <summary>
/// Settings that older versions left behind, stored for the stand-in's user jdoe, and the home screen layout.
/// </summary>
public class StoredSettingsTests
{
    [Fact]
    public async Task SelectedProduct_StoredAsXml_IsReadAndRewrittenAsJson()
    {
        using var app = new TestApp();
        var client = await app.SignInAsync();
        // The selected product is stored as XML under the Flow3Meta key, which is not the JSON the
        // reader expects.
        await app.SetMetaAsync("Users.jdoe.Flow3Meta.Actor_Professional.SelectedProduct", new XmlStringSerializer<SelectedProduct>().Serialize(new SelectedProduct { Id = "p7" }));

        Assert.Equal("p7", (string)(await TestApp.GetWorkspaceAsync(client))["selectedProduct"]["id"]);
        // The XML is still read, but only after a failed parse that leaves an error entry.
        Assert.Contains(app.Logs, log => log.StartsWith("Error: Failed to parse remembered settings."));

        // An unchanged log count after the next read is taken as proof that the stored value no
        // longer needs the failing parse.
        var logged = app.Logs.Count();
        Assert.Equal("true", await client.GetStringAsync("/api/Workspace/HasSelectedProduct"));
        Assert.Equal(logged, app.Logs.Count());
    }

    [Fact]
    public async Task RoleBlacklist_FallsBackToTheOldKeyThenToXml()
    {
        using var app = new TestApp();
        var client = await app.SignInAsync();
        // The old Flow3Meta key holds the JSON form, so it should be read while nothing is stored
        // under the FlowHtml key.
        await app.SetMetaAsync("Users.jdoe.Flow3Meta.Roles.Blacklist", "{\"Blacklist\":[\"old\"]}");

        Assert.Equal(["old"], (await TestApp.GetWorkspaceAsync(client))["roleBlacklist"].Values<string>());

        // Setting null clears the old key, so the lookup falls back to the FlowHtml key, which
        // holds the XML form.
        await app.SetMetaAsync("Users.jdoe.Flow3Meta.Roles.Blacklist", null);
        await app.SetMetaAsync("Users.jdoe.FlowHtml.Roles.Blacklist", new XmlStringSerializer<RoleBlacklist>().Serialize(new RoleBlacklist(["xml"])));

        Assert.Equal(["xml"], (await TestApp.GetWorkspaceAsync(client))["roleBlacklist"].Values<string>());
    }

    [Fact]
    public async Task HomeConfig_IsKeptPerProductAndReset()
    {
        using var app = new TestApp();
        var client = await app.SignInAsync();

        await client.PostAsJsonAsync("/api/HomeConfig/Update", new { ProductId = "p1", Config = new { Blacklist = new[] { "tile" } } });

        Assert.Equal("tile", (string)JObject.Parse(await client.GetStringAsync("/api/HomeConfig/Get?productId=p1"))["blacklist"].Single());
        // Only p1 was updated, so p2 gets an empty blacklist rather than p1's.
        Assert.Empty(JObject.Parse(await client.GetStringAsync("/api/HomeConfig/Get?productId=p2"))["blacklist"]);

        // After the reset, p1 reads as if it had never been saved.
        await client.DeleteAsync("/api/HomeConfig/Reset?productId=p1");

        Assert.Empty(JObject.Parse(await client.GetStringAsync("/api/HomeConfig/Get?productId=p1"))["blacklist"]);
    }
}
