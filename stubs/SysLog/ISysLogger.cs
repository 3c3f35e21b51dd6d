// Stand-in for the platform's syslog client: logs at the syslog severities, with named contexts.
namespace Sputnik.SysLog.Client.Abstractions;

public interface ISysLogger<T>
{
    SysLogBuilder<T> BuildUpon();

    void LogEmergency(string message);

    void LogAlert(string message);

    void LogCritical(string message);

    void LogError(string message);

    void LogError(string message, Exception exception);

    void LogWarning(string message);

    void LogNotice(string message);

    void LogInformation(string message);

    void LogDebug(string message);
}
