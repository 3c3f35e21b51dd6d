/*
 * A client log entry: ClientLogLevel severity, module key name and id, message, content.
 */
namespace WE.Flow.Html.Models;

public class SysLogClientMessage
{
    public ClientLogLevel LogType { get; set; }

    public string ModuleKeyName { get; set; }

    public string ModuleId { get; set; }

    public string Message { get; set; }

    public string Content { get; set; }
}
