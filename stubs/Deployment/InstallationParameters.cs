// Stand-in for the deployment platform's installation API: what the host hands to an installation; nothing here reads it.
namespace Sputnik.Deployment.Operational.Api.Installation.Models;

public class InstallationParameters
{
}
