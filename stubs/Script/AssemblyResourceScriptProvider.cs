// Stand-in for the platform's meta script tools: the meta scripts embedded in an assembly, those whose resource names
// start with prefix and end with suffix.
using System.Reflection;

namespace Sputnik.MetaService.Client.Script.Providers;

public class AssemblyResourceScriptProvider(Assembly assembly, string prefix, string suffix)
{
    public IEnumerable<(string Source, Stream Script)> GetScripts()
        => assembly.GetManifestResourceNames()
            .Where(name => name.StartsWith(prefix, StringComparison.Ordinal) && name.EndsWith(suffix, StringComparison.Ordinal))
            .Select(name => (name, assembly.GetManifestResourceStream(name)));
}
