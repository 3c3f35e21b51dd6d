// Stand-in for the platform's localization: the translations held in the meta store under a root key, in the
// store's culture; an unknown name gives the name itself.
using Microsoft.Extensions.Localization;
using Sputnik.MetaService.Client.Abstractions;

namespace Sputnik.Localization.MetaScript;

public class MetaScriptStringLocalizer(IConfigurationReader configurationReader, string rootKey) : IStringLocalizer
{
    public LocalizedString this[string name]
        => configurationReader.TryGetString(name, out var value) ? new LocalizedString(name, value) : new LocalizedString(name, name, resourceNotFound: true);

    public LocalizedString this[string name, params object[] arguments]
    {
        get
        {
            var format = this[name];
            return new LocalizedString(name, string.Format(format.Value, arguments), format.ResourceNotFound);
        }
    }

    public IEnumerable<LocalizedString> GetAllStrings(bool includeParentCultures)
    {
        var (_, items) = configurationReader.TryGetItemsAsync(rootKey, int.MaxValue, false).GetAwaiter().GetResult();
        return items.Select(item => new LocalizedString(item.Key, item.Value));
    }
}
