// Stand-in for the platform's syslog client: hands each entry on to Microsoft.Extensions.Logging, with the syslog
// level's name, the message and the contexts.
using Microsoft.Extensions.Logging;

namespace Sputnik.SysLog.Client.Abstractions;

/// <summary>
/// Emergency, Alert and Critical all go out as LogLevel.Critical, and Notice as Information, so
/// only the level name in the text tells them apart.
/// </summary>
public class SysLogger<T> : ISysLogger<T>
{
    private readonly ILogger<T> _logger;
    private readonly IReadOnlyList<KeyValuePair<string, string>> _contexts;

    public SysLogger(ILogger<T> logger) : this(logger, [])
    {
    }

    internal SysLogger(ILogger<T> logger, IReadOnlyList<KeyValuePair<string, string>> contexts)
    {
        _logger = logger;
        _contexts = contexts;
    }

    public SysLogBuilder<T> BuildUpon() => new SysLogBuilder<T>(_logger, _contexts);

    public void LogEmergency(string message) => Write(LogLevel.Critical, "Emergency", message);

    public void LogAlert(string message) => Write(LogLevel.Critical, "Alert", message);

    public void LogCritical(string message) => Write(LogLevel.Critical, "Critical", message);

    public void LogError(string message) => Write(LogLevel.Error, "Error", message);

    public void LogError(string message, Exception exception) => Write(LogLevel.Error, "Error", message, exception);

    public void LogWarning(string message) => Write(LogLevel.Warning, "Warning", message);

    public void LogNotice(string message) => Write(LogLevel.Information, "Notice", message);

    public void LogInformation(string message) => Write(LogLevel.Information, "Information", message);

    public void LogDebug(string message) => Write(LogLevel.Debug, "Debug", message);

    private void Write(LogLevel level, string sysLogLevel, string message, Exception exception = null)
        => _logger.Log(level, exception, "{SysLogLevel}: {Message} [{Contexts}]", sysLogLevel, message, string.Join(", ", _contexts.Select(context => $"{context.Key}={context.Value}")));
}
