// Stand-in for the platform's meta script tools: writes a parsed script's values into the meta store; a script that
// did not parse writes nothing and reports no success.
using Sputnik.MetaService.Client.Abstractions;

namespace Sputnik.MetaService.Client.Script;

public class MetaScriptInstaller(MetaScriptParseResult script)
{
    public async Task<MetaScriptWriteResult> WriteTo(IConfigurationManager configurationManager)
    {
        if (script.Errors.Count > 0)
        {
            return new MetaScriptWriteResult(false);
        }

        foreach (var (culture, key, value) in script.Values)
        {
            await configurationManager.SetAsync(key, value, culture);
        }

        return new MetaScriptWriteResult(true);
    }
}
