/*
 * Forwards log messages posted by authenticated clients to the system logger. WriteLog first drops
 * any message whose level is None or is not enabled for its module in configuration. It then
 * builds a logger carrying the module id and message as context and sends the content through the
 * method for that level. The response is 204 No Content in every case, so the client cannot tell
 * whether anything was logged.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Sputnik.MetaService.Client.Abstractions;
using Sputnik.SysLog.Client.Abstractions;
using WE.Flow.Html.Models;

namespace WE.Flow.Html.Controllers;

[Authorize]
[ApiController]
[Route("api/[controller]/[action]")]
public class LogController : ControllerBase
{
    private readonly IConfigurationReader _configurationReader;
    private readonly ISysLogger<LogController> _sysLogger;

    public LogController(IConfigurationReader configurationReader, ISysLogger<LogController> sysLogger)
    {
        _configurationReader = configurationReader;
        _sysLogger = sysLogger;
    }

    [HttpPost]
    public async Task<ActionResult> WriteLog(SysLogClientMessage clientMessage)
    {
        if (clientMessage.LogType == ClientLogLevel.None || !await IsLogLevelValidForModuleAsync(clientMessage.LogType, clientMessage.ModuleKeyName))
        {
            return NoContent();
        }

        // BuildUpon yields a logger with extra context: Source holds ModuleId and Message holds
        // the client's Message, while Content is the text actually logged.
        var sysLog = _sysLogger.BuildUpon()
            .AddContext("Source", clientMessage.ModuleId)
            .AddContext("Message", clientMessage.Message)
            .Build();

        // A level without a case here is accepted by the filter but writes nothing.
        switch (clientMessage.LogType)
        {
            case ClientLogLevel.Alert:
                sysLog.LogAlert(clientMessage.Content);
                break;
            case ClientLogLevel.Critical:
                sysLog.LogCritical(clientMessage.Content);
                break;
            case ClientLogLevel.Debug:
                sysLog.LogDebug(clientMessage.Content);
                break;
            case ClientLogLevel.Emergency:
                sysLog.LogEmergency(clientMessage.Content);
                break;
            case ClientLogLevel.Error:
                sysLog.LogError(clientMessage.Content);
                break;
            case ClientLogLevel.Information:
                sysLog.LogInformation(clientMessage.Content);
                break;
            case ClientLogLevel.Notice:
                sysLog.LogNotice(clientMessage.Content);
                break;
            case ClientLogLevel.Warning:
                sysLog.LogWarning(clientMessage.Content);
                break;
        }

        return NoContent();
    }

    /// <summary>
    /// The key is built from the module name, so module "Grid" reads
    /// "FlowHtml.WebModules.Grid.LogLevel".
    /// </summary>
    private async Task<bool> IsLogLevelValidForModuleAsync(ClientLogLevel logLevelFromClient, string moduleKeyName)
    {
        var metaKeyForLog = "FlowHtml.WebModules." + moduleKeyName + ".LogLevel";

        // A missing or unreadable key gives success false, which drops the message. A configured
        // value of 4 accepts only client levels whose numeric value is 4 or less.
        var (success, moduleLogLevel) = await _configurationReader.TryGetIntAsync(metaKeyForLog);

        // if found then the smaller the number the higher is the log level, this sound counter
        // intuitive it isn't because we want to include the log level afterwards
        // e.g. LogLevel == Error
        // this will include ClientLogLevel.Alert, ClientLogLevel.Critical, ClientLogLevel.Emergency and ClientLogLevel.Error
        return success && moduleLogLevel >= (int)logLevelFromClient;
    }
}
