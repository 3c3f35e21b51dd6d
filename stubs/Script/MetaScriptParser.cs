// Stand-in for the platform's meta script tools, with a plain format of its own: one "Key = Value" a line, "#"
// comment lines, and a line "[culture]" that gives the culture of the values after it ("[]" for culture-neutral).
using Sputnik.MetaService.Client.Script.Providers;

namespace Sputnik.MetaService.Client.Script;

public class MetaScriptParser
{
    public async Task<IReadOnlyList<MetaScriptParseResult>> ParseScriptsAsync(AssemblyResourceScriptProvider provider)
    {
        var results = new List<MetaScriptParseResult>();
        foreach (var (source, script) in provider.GetScripts())
        {
            using var reader = new StreamReader(script);
            results.Add(Parse(source, await reader.ReadToEndAsync()));
        }

        return results;
    }

    private static MetaScriptParseResult Parse(string source, string script)
    {
        var values = new List<(string, string, string)>();
        var errors = new List<string>();
        string culture = null;
        var lines = script.Split('\n');
        for (var i = 0; i < lines.Length; i++)
        {
            var line = lines[i].Trim();
            var equals = line.IndexOf('=');
            if (line.Length == 0 || line.StartsWith('#'))
            {
                continue;
            }

            if (line.StartsWith('[') && line.EndsWith(']'))
            {
                culture = line.Length == 2 ? null : line[1..^1];
            }
            else if (equals > 0)
            {
                values.Add((culture, line[..equals].Trim(), line[(equals + 1)..].Trim()));
            }
            else
            {
                errors.Add($"{source}, line {i + 1}: neither \"Key = Value\", \"[culture]\" nor a comment.");
            }
        }

        return new MetaScriptParseResult(source, values, errors);
    }
}
