// Stand-in for the platform's meta service client: which culture's values a read gets.
using System.Globalization;
using Sputnik.MetaService.Client.Abstractions;

namespace Sputnik.MetaService.Client;

public interface ICultureProvider
{
    CultureInfo Get(IConfigurationDomain domain);
}
