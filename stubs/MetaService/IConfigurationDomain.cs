// Stand-in for the platform's meta service client: the meta domain that a culture is asked for.
namespace Sputnik.MetaService.Client.Abstractions;

public interface IConfigurationDomain
{
}
