using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Testing;
using Newtonsoft.Json.Linq;
using Sputnik.MetaService.Client.Abstractions;

namespace WE.Flow.Html.Tests;

/// <summary>
/// The program as Program.cs joins it, on a meta file of its own, with the sign-in stand-in's user as the given actor.
/// </summary>
public sealed class TestApp(string actor = "Actor_Professional") : WebApplicationFactory<Program>
{
    private readonly string _metaFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseSetting("MetaService:File", _metaFile);
        builder.UseSetting("SignIn:Claims:1:Value", actor);
        builder.ConfigureServices(services => services.AddFakeLogging());
    }

    public IEnumerable<string> Logs => Services.GetFakeLogCollector().GetSnapshot().Select(record => record.Message);

    public Task SetMetaAsync(string key, string value) => Services.GetRequiredService<IConfigurationManager>().SetAsync(key, value);

    /// <summary>A client that the sign-in stand-in has signed in; it follows no redirect.</summary>
    public async Task<HttpClient> SignInAsync()
    {
        var client = CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        await client.GetAsync("/api/Workspace/WhoAmI");
        return client;
    }

    public static async Task<JObject> GetWorkspaceAsync(HttpClient client)
        => JObject.Parse(await client.GetStringAsync("/api/Workspace/GetWorkspace"));

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        File.Delete(_metaFile);
    }
}
