/*
 * Builds the identity portal sign-out address from a URI configured per runtime context, trimming
 * any page name from its path and appending Logout.aspx.
 */
using Sputnik.MetaService.Client.Abstractions;
using Sputnik.Runtime.Abstractions;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace WE.Flow.Html.Helpers;

public class IdentityPortalHelperLite
    {
        private readonly IRuntimeInformation _runtimeInformation;
        private readonly IConfigurationReader _configurationReader;

        public IdentityPortalHelperLite(IRuntimeInformation runtimeInformation, IConfigurationReader configurationReader)
        {
            _runtimeInformation = runtimeInformation;
            _configurationReader = configurationReader;
        }

        public async Task<string> GetSignOutEndpointAsync()
        {
            var uri = await GetIdentityPortalBaseUriAsync().ConfigureAwait(false);
            return uri is null ? null:
                $"{uri}Logout.aspx";
        }

        private async Task<Uri> GetIdentityPortalBaseUriAsync()
        {
            // The configuration key depends on the runtime context name, so a missing context, or
            // an empty or invalid value under the key, throws InvalidOperationException.
            var runtimeContext = _runtimeInformation.GetSecurityRuntimeContext() ?? throw new InvalidOperationException("Unable to resolve the IDP web URI. No runtime context is available.");

            var uriKey = $"Public.Address.idpweb_{runtimeContext.Name}";
            var (_, uri) = await _configurationReader.TryGetUriAsync(uriKey).ConfigureAwait(false);
            if (uri is null)
            {
                throw new InvalidOperationException($"Unable to resolve the IDP web URI. The value of the meta key '{uriKey}' is empty or invalid.");
            }
            var uriBuilder = new UriBuilder(uri);

            // Drops a trailing path segment ending in .aspx, case-insensitively, and keeps its
            // folder: /idp/Login.aspx becomes /idp/, while /idp is left unchanged; the regex times
            // out after 20 seconds.
            uriBuilder.Path = Regex.Replace(uriBuilder.Path, @"^(\/.*)((?<=\/).*?\.aspx)$", "$1", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(20));
            // The slash keeps the caller's string concatenation correct: /idp becomes /idp/,
            // giving /idp/Logout.aspx rather than /idpLogout.aspx.
            if (!uriBuilder.Path.EndsWith('/'))
            {
                uriBuilder.Path += "/";
            }
            return uriBuilder.Uri;
        }
    }
