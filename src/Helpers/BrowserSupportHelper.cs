/*
 * Reports two browser support flags read from configuration settings, one flag per browser.
 */
using Microsoft.AspNetCore.Http;
using Sputnik.MetaService.Client.Abstractions;

namespace WE.Flow.Html.Helpers;

public class BrowserSupportHelper
{
    private IConfigurationReader _configurationReader;
        public BrowserSupportHelper(IConfigurationReader configurationReader)
        {
            _configurationReader = configurationReader;
        }

        public bool SupportsFirefox()
        {
            // When TryGetBool reports failure, such as for a missing setting, the browser counts
            // as supported; only a successfully read false turns support off.
            return _configurationReader.TryGetBool("FlowHtml.Settings.SupportsFirefox", out var value) ? value : true;
        }

        public bool SupportsSafari()
        {
            return _configurationReader.TryGetBool("FlowHtml.Settings.SupportsSafari", out var value) ? value : true;
        }
    
}
