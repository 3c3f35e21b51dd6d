// Stand-in for the platform's meta script tools: one parsed script, its values and the lines that did not parse.
namespace Sputnik.MetaService.Client.Script;

public record MetaScriptParseResult(string Source, IReadOnlyList<(string Culture, string Key, string Value)> Values, IReadOnlyList<string> Errors);
