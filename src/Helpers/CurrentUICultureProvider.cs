/*
 * Supplies the calling thread's CultureInfo.CurrentUICulture for any configuration domain,
 * ignoring the domain passed in.
 */
using Sputnik.MetaService.Client;
using Sputnik.MetaService.Client.Abstractions;
using System.Globalization;

namespace WE.Flow.Html.Helpers;

internal class CurrentUICultureProvider : ICultureProvider
    {
        public CultureInfo Get(IConfigurationDomain domain)
        {
            return CultureInfo.CurrentUICulture;
        }
    }
