// Stand-in for the deployment platform's installation API: the command that a deployment host runs to install a program.
using Sputnik.Deployment.Operational.Api.Installation.Models;

namespace Sputnik.Deployment.Operational.Api.Installation;

public interface IPerformInstallationCommand
{
    Task<InstallationResult> ExecuteAsync(InstallationParameters parameters, string domainId = null, CancellationToken cancellationToken = default);
}
