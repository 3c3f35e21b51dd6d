namespace WE.Flow.Html.Models;

/// <summary>
/// The syslog severities: the smaller the number, the higher the level. None is a module with no level.
/// </summary>
public enum ClientLogLevel
{
    None = -1,
    Emergency = 0,
    Alert = 1,
    Critical = 2,
    Error = 3,
    Warning = 4,
    Notice = 5,
    Information = 6,
    Debug = 7
}
