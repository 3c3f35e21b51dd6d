/*
 * Installs the configuration scripts embedded in this assembly: it finds resources named with the
 * assembly name plus .MetaScripts. and ending in .meta, parses them, and adds one installation
 * substep per parsed script, which writes that script through the injected configuration manager.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Sputnik.Deployment.Operational.Api.Installation;
using Sputnik.Deployment.Operational.Api.Installation.Models;
using Sputnik.MetaService.Client.Abstractions;
using Sputnik.MetaService.Client.Script;
using Sputnik.MetaService.Client.Script.Providers;

namespace WE.Flow.Html.Installation;

public class PerformInstallationCommand(IConfigurationManager configurationManager) : IPerformInstallationCommand
{
    /// <summary>
    /// A null manager fails at construction with ArgumentNullException rather than inside a script
    /// step.
    /// </summary>
    private readonly IConfigurationManager _configurationManager = configurationManager ?? throw new ArgumentNullException(nameof(configurationManager));

    public async Task<InstallationResult> ExecuteAsync(InstallationParameters parameters, string domainId = null, CancellationToken cancellationToken = default)
    {
        var assembly = Assembly.GetExecutingAssembly();

        var metaScriptProvider = new AssemblyResourceScriptProvider(assembly, assembly.GetName().Name + ".MetaScripts.", ".meta");

        var metaScriptParser = new MetaScriptParser();
        var parseResults = await metaScriptParser.ParseScriptsAsync(metaScriptProvider);

        var metaScriptStep = new InstallationStepBuilder("Installing meta scripts");
        foreach (var parseScriptResult in parseResults)
        {
            var metaScript = GetFileName(parseScriptResult.Source);

            await metaScriptStep.AddStepAsync("Meta script: " + metaScript, async scriptStep =>
            {
                var metaScriptInstaller = new MetaScriptInstaller(parseScriptResult);
                var writeResult = await metaScriptInstaller.WriteTo(_configurationManager);
                // Only a successful write marks the substep succeeded; otherwise the substep is
                // left unmarked.
                if (writeResult.Success)
                {
                    scriptStep.Succeeded();
                }
            });
        }

        return new InstallationResult(metaScriptStep);
    }

    private static string GetFileName(string source)
    {
        // The greedy first group leaves only the last name segment plus its extension, so
        // App.MetaScripts.Roles.meta gives Roles.meta; a source that does not match is returned
        // unchanged, and matching times out after 10 seconds.
        var match = Regex.Match(source, @"(.*)\.(.*\.meta)", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(10));
        return match.Success ? match.Groups[2].Value : source;
    }
}
