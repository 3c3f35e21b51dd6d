// Stand-in for the platform's runtime information: the runtime contexts this program serves.
namespace Sputnik.Runtime.Abstractions;

public interface IRuntimeInformation
{
    IEnumerable<RuntimeContext> GetRuntimeContexts();

    RuntimeContext GetSecurityRuntimeContext();
}
