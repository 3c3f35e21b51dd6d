// Stand-in for the platform's runtime information: the contexts come from setting Runtime:Contexts, and the first
// is the security context.
using Microsoft.Extensions.Configuration;

namespace Sputnik.Runtime.Abstractions;

public class ConfiguredRuntimeInformation(IConfiguration configuration) : IRuntimeInformation
{
    public IEnumerable<RuntimeContext> GetRuntimeContexts()
        => configuration.GetSection("Runtime:Contexts").GetChildren().Select(context => new RuntimeContext(context.Value));

    public RuntimeContext GetSecurityRuntimeContext() => GetRuntimeContexts().FirstOrDefault();
}
