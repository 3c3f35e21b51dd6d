/*
 * Supplies logout addresses for identity web authentication: a local Logout path under the current
 * request's base URL and a redirect to the configured identity web's Account/Logout, plus the
 * feature flag that turns this mode on.
 */
using Sputnik.MetaService.Client.Abstractions;
using Sputnik.Runtime.Abstractions;
using System;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Http;

namespace WE.Flow.Html.Helpers;

public class IdentityWebHelperLite
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly IRuntimeInformation _runtimeInformation;
        private readonly IConfigurationReader _configurationReader;
        public IdentityWebHelperLite(IHttpContextAccessor httpContextAccessor, IRuntimeInformation runtimeInformation, IConfigurationReader configurationReader)
        {
            _httpContextAccessor = httpContextAccessor;
            _runtimeInformation = runtimeInformation;
            _configurationReader = configurationReader;
        }

        public async Task<bool> UseIdentityWebAuthentication()
        {
            // The success flag is discarded, so only the returned bool decides, and a caller
            // cannot tell a stored false from an unreadable setting.
            var (_, identityWebAuthentication) = await _configurationReader.TryGetBoolAsync("Common.Features.System_IdentityWebAuthentication");
            return identityWebAuthentication;
        }

        public string GetLogoutUrl()
        {
            var baseUrl = GetBaseUrl() ?? throw new InvalidOperationException("Unable to get base url for Flow.Html");
            return baseUrl + "/Logout";
        }

        public async Task<string> GetLogOutRedirectUriAsync()
        {
            var runtimeContext = _runtimeInformation.GetSecurityRuntimeContext() ?? throw new InvalidOperationException("Unable to resolve the IDP web URI. No runtime context is available.");

            // The key carries the runtime context name; with no context, or no valid value under
            // the key, InvalidOperationException is thrown.
            var uriKey = $"Public.Address.IdentityWeb_{runtimeContext.Name}";
            var (_, uri) = await _configurationReader.TryGetUriAsync(uriKey).ConfigureAwait(false);
            if (uri is null)
            {
                throw new InvalidOperationException($"Unable to get base uri for Flow.Html. The value of the meta key '{uriKey}' is empty or invalid.");
            }

            // No separator is inserted, so the configured URI has to end in a slash itself: a base
            // ending in /idweb/ gives /idweb/Account/Logout.
            return $"{uri}Account/Logout";
        }

        private string GetBaseUrl()
        {
            var httpRequest = _httpContextAccessor.HttpContext?.Request;
            // Built from the scheme, host and path base of the current request, so a path base of
            // /flow yields a base ending in /flow, which GetLogoutUrl extends to /flow/Logout.
            return httpRequest != null ? $"{httpRequest.Scheme}://{httpRequest.Host}{httpRequest.PathBase}" : string.Empty;
        }
    
}
