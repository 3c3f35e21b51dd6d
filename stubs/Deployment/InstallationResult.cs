// Stand-in for the deployment platform's installation API: each step and sub-step with its outcome. A step with
// sub-steps succeeded where all of them did.
namespace Sputnik.Deployment.Operational.Api.Installation.Models;

public class InstallationResult(InstallationStepBuilder step)
{
    public string Name { get; } = step.Name;

    public string Error { get; } = step.Error?.Message;

    public IReadOnlyList<InstallationResult> Steps { get; } = step.Steps.Select(subStep => new InstallationResult(subStep)).ToList();

    public bool Success => Steps.Count > 0 ? Steps.All(subStep => subStep.Success) : step.IsSucceeded;
}
