// Stand-in for the platform's meta service client: reads meta values, typed by parsing the stored text.
namespace Sputnik.MetaService.Client.Abstractions;

public interface IConfigurationReader
{
    bool TryGetString(string key, out string value);

    bool TryGetBool(string key, out bool value);

    bool TryGetInt(string key, out int value);

    Task<(bool, string)> TryGetStringAsync(string key);

    Task<(bool, bool)> TryGetBoolAsync(string key);

    Task<(bool, int)> TryGetIntAsync(string key);

    Task<(bool, Uri)> TryGetUriAsync(string key);

    /// <summary>Throws where the key is missing or holds no whole number.</summary>
    Task<int> GetIntAsync(string key);

    /// <summary>The values under rootKey, at most depth names below it, with rootKey's own value where includeRoot.</summary>
    Task<(bool, IReadOnlyDictionary<string, string>)> TryGetItemsAsync(string rootKey, int depth, bool includeRoot);
}
