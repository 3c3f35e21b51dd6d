// Stand-in for the platform's meta script tools: whether a script's values were written.
namespace Sputnik.MetaService.Client.Script;

public record MetaScriptWriteResult(bool Success);
