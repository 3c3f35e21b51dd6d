// Does what the deployment host does to install this program, and no more: opens the meta store on the program's own
// file and seed (src/appsettings.json, or setting or argument MetaService:File), runs the installation command and
// prints each step and sub-step with its outcome. Exits 1 where one failed.
using Microsoft.Extensions.Hosting;
using Sputnik.Deployment.Operational.Api.Installation.Models;
using Sputnik.MetaService.Client;
using WE.Flow.Html.Installation;

var builder = Host.CreateApplicationBuilder(args);
string MetaPath(string key) => Path.GetFullPath(builder.Configuration[key], builder.Environment.ContentRootPath);

var store = new MetaStore(MetaPath("MetaService:File"), MetaPath("MetaService:Seed"));
var result = await new PerformInstallationCommand(store).ExecuteAsync(new InstallationParameters());

void Print(InstallationResult step, string indent)
{
    Console.WriteLine($"{indent}{step.Name}: {(step.Success ? "succeeded" : "failed " + step.Error)}");
    foreach (var subStep in step.Steps)
    {
        Print(subStep, indent + "  ");
    }
}

Print(result, "");
return result.Success ? 0 : 1;
