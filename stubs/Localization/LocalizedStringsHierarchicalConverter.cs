// Stand-in for the platform's localization: writes localized strings, named with flat names, as nested JSON objects.
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using Sputnik.MetaService.Client.Json.Newtonsoft;

namespace Sputnik.Localization.Json.Newtonsoft;

public class LocalizedStringsHierarchicalConverter(char separator) : JsonConverter<IEnumerable<LocalizedString>>
{
    public override bool CanRead => false;

    public override void WriteJson(JsonWriter writer, IEnumerable<LocalizedString> value, JsonSerializer serializer)
        => ConfigurationItemsHierarchicalConverter.ToTree(value.Select(s => KeyValuePair.Create(s.Name, s.Value)), separator).WriteTo(writer);

    public override IEnumerable<LocalizedString> ReadJson(JsonReader reader, Type objectType, IEnumerable<LocalizedString> existingValue, bool hasExistingValue, JsonSerializer serializer)
        => throw new NotSupportedException();
}
