/*
 * Starts the web host: controllers with Newtonsoft JSON, cookie sign-in with SignInStandInHandler
 * answering challenges, and one MetaStore shared as configuration reader and manager. The pipeline
 * serves static files, then authenticates and authorizes before routing to controllers.
 */
using Cosmos.Authentication.OpenIdConnect;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.Extensions.Localization;
using Sputnik.Localization.MetaScript;
using Sputnik.MetaService.Client;
using Sputnik.MetaService.Client.Abstractions;
using Sputnik.Runtime.Abstractions;
using Sputnik.SysLog.Client.Abstractions;
using WE.Flow.Html.Contracts.Interfaces;
using WE.Flow.Html.Helpers;

var builder = WebApplication.CreateBuilder(args);
var services = builder.Services;
// Resolves a configured path against the content root; an absolute setting stays as it is, and a
// missing key gives null, which Path.GetFullPath rejects.
string MetaPath(string key) => Path.GetFullPath(builder.Configuration[key], builder.Environment.ContentRootPath);

services.AddControllers().AddNewtonsoftJson();
services.AddAuthentication(options =>
    {
        options.DefaultScheme = "WESECookie";
        options.DefaultChallengeScheme = "OpenIdConnect";
    })
    .AddCookie("WESECookie")
    .AddScheme<AuthenticationSchemeOptions, SignInStandInHandler>("OpenIdConnect", null);
services.AddHttpContextAccessor();
services.AddSingleton<IActionContextAccessor, ActionContextAccessor>();

services.AddSingleton<ICultureProvider, CurrentUICultureProvider>();
// One MetaStore for the whole app; the next two lines hand out this same instance, so reads see
// writes.
services.AddSingleton(sp => new MetaStore(MetaPath("MetaService:File"), MetaPath("MetaService:Seed"), sp.GetRequiredService<ICultureProvider>()));
services.AddSingleton<IConfigurationReader>(sp => sp.GetRequiredService<MetaStore>());
services.AddSingleton<IConfigurationManager>(sp => sp.GetRequiredService<MetaStore>());
services.AddScoped<IUserConfiguration, UserConfiguration>();
services.AddSingleton<IStringLocalizer>(sp => new MetaScriptStringLocalizer(sp.GetRequiredService<IConfigurationReader>(), "FlowHtml.Translations"));
services.AddSingleton<IRuntimeInformation, ConfiguredRuntimeInformation>();
services.AddSingleton(typeof(ISysLogger<>), typeof(SysLogger<>));
services.AddSingleton<IIpServiceSessionManager, IpServiceSessionManager>();

services.AddScoped<ThemeManager>();
services.AddScoped<StyleManager>();
services.AddScoped<ModuleBlacklistManager>();
services.AddScoped<IdentityPortalHelperLite>();
services.AddScoped<IdentityWebHelperLite>();
services.AddScoped<IFeatureControlLite, FeatureControlLite>();

var app = builder.Build();
app.UseStaticFiles();
// Must come before UseAuthorization, so authorization sees the signed-in user.
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
app.Run();
