// Stand-in for the platform's syslog client: adds named contexts to a logger.
using Microsoft.Extensions.Logging;

namespace Sputnik.SysLog.Client.Abstractions;

public class SysLogBuilder<T>(ILogger<T> logger, IEnumerable<KeyValuePair<string, string>> contexts)
{
    private readonly List<KeyValuePair<string, string>> _contexts = contexts.ToList();

    public SysLogBuilder<T> AddContext(string name, string value)
    {
        _contexts.Add(KeyValuePair.Create(name, value));
        return this;
    }

    public ISysLogger<T> Build() => new SysLogger<T>(logger, _contexts);
}
