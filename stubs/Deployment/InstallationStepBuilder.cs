// Stand-in for the deployment platform's installation API: a named step whose sub-steps each run an action; the
// action marks its sub-step Succeeded(), and a sub-step whose action throws is recorded as failed.
namespace Sputnik.Deployment.Operational.Api.Installation;

public class InstallationStepBuilder(string name)
{
    public string Name { get; } = name;

    public bool IsSucceeded { get; private set; }

    public Exception Error { get; private set; }

    public List<InstallationStepBuilder> Steps { get; } = [];

    public void Succeeded() => IsSucceeded = true;

    public async Task AddStepAsync(string name, Func<InstallationStepBuilder, Task> action)
    {
        var step = new InstallationStepBuilder(name);
        Steps.Add(step);
        try
        {
            await action(step);
        }
        catch (Exception e)
        {
            step.IsSucceeded = false;
            step.Error = e;
        }
    }
}
