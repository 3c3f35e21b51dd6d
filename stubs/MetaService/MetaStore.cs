// Stand-in for the platform's meta service: one store of meta values kept in a JSON file, { culture: { key: value } }
// with "" for the culture-neutral values. Where the file does not exist yet, the store starts from the seed file.
// Every write is saved to the file. A read asks the culture provider for the culture, falls back to its parents,
// then to the culture-neutral value.
using System.Globalization;
using Newtonsoft.Json;
using Sputnik.MetaService.Client.Abstractions;

namespace Sputnik.MetaService.Client;

public class MetaStore : IConfigurationReader, IConfigurationManager
{
    private readonly string _file;
    private readonly ICultureProvider _cultureProvider;
    private readonly Dictionary<string, Dictionary<string, string>> _values;

    public MetaStore(string file, string seed, ICultureProvider cultureProvider = null)
    {
        _file = file;
        _cultureProvider = cultureProvider;
        _values = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(File.Exists(file) ? file : seed));
    }

    /// <summary>The values of the asked culture, then of each parent, down to the culture-neutral ones.</summary>
    private IEnumerable<Dictionary<string, string>> Cultures()
    {
        for (var culture = _cultureProvider?.Get(null) ?? CultureInfo.CurrentUICulture; ; culture = culture.Parent)
        {
            if (_values.TryGetValue(culture.Name, out var values))
            {
                yield return values;
            }

            if (culture.Name == "")
            {
                yield break;
            }
        }
    }

    public bool TryGetString(string key, out string value)
    {
        lock (_values)
        {
            value = Cultures().Select(values => values.GetValueOrDefault(key)).FirstOrDefault(text => text is not null);
        }

        return value is not null;
    }

    public bool TryGetBool(string key, out bool value)
    {
        value = false;
        return TryGetString(key, out var text) && bool.TryParse(text, out value);
    }

    public bool TryGetInt(string key, out int value)
    {
        value = 0;
        return TryGetString(key, out var text) && int.TryParse(text, CultureInfo.InvariantCulture, out value);
    }

    public Task<(bool, string)> TryGetStringAsync(string key) => Task.FromResult((TryGetString(key, out var value), value));

    public Task<(bool, bool)> TryGetBoolAsync(string key) => Task.FromResult((TryGetBool(key, out var value), value));

    public Task<(bool, int)> TryGetIntAsync(string key) => Task.FromResult((TryGetInt(key, out var value), value));

    public Task<(bool, Uri)> TryGetUriAsync(string key)
    {
        Uri uri = null;
        return Task.FromResult((TryGetString(key, out var text) && Uri.TryCreate(text, UriKind.Absolute, out uri), uri));
    }

    public Task<int> GetIntAsync(string key)
        => TryGetInt(key, out var value) ? Task.FromResult(value) : throw new KeyNotFoundException($"The meta key '{key}' holds no whole number.");

    public Task<(bool, IReadOnlyDictionary<string, string>)> TryGetItemsAsync(string rootKey, int depth, bool includeRoot)
    {
        var items = new SortedDictionary<string, string>(StringComparer.Ordinal);
        var rootDepth = rootKey.Count(c => c == '.');
        lock (_values)
        {
            // The most general values first, so that the asked culture's own values win.
            foreach (var values in Cultures().Reverse())
            {
                foreach (var (key, value) in values.Where(item => includeRoot && item.Key == rootKey
                    || item.Key.StartsWith(rootKey + ".", StringComparison.Ordinal) && item.Key.Count(c => c == '.') - rootDepth <= depth))
                {
                    items[key] = value;
                }
            }
        }

        return Task.FromResult((items.Count > 0, (IReadOnlyDictionary<string, string>)items));
    }

    public Task SetAsync(string key, string value, string culture = null)
    {
        lock (_values)
        {
            if (!_values.TryGetValue(culture ?? "", out var values))
            {
                _values[culture ?? ""] = values = new Dictionary<string, string>();
            }

            if (value is null)
            {
                values.Remove(key);
            }
            else
            {
                values[key] = value;
            }

            File.WriteAllText(_file, JsonConvert.SerializeObject(_values, Formatting.Indented));
        }

        return Task.CompletedTask;
    }
}
