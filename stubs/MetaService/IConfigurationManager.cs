// Stand-in for the platform's meta service client: writes meta values.
namespace Sputnik.MetaService.Client.Abstractions;

public interface IConfigurationManager
{
    /// <summary>Stores the value for the culture, or culture-neutral where culture is null; a null value removes the key.</summary>
    Task SetAsync(string key, string value, string culture = null);
}
