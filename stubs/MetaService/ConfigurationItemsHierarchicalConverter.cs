// Stand-in for the platform's meta service client: writes meta items, named with flat dotted names, as nested JSON
// objects.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Sputnik.MetaService.Client.Json.Newtonsoft;

public class ConfigurationItemsHierarchicalConverter : JsonConverter<IEnumerable<KeyValuePair<string, string>>>
{
    public override bool CanRead => false;

    public override void WriteJson(JsonWriter writer, IEnumerable<KeyValuePair<string, string>> value, JsonSerializer serializer)
        => ToTree(value, '.').WriteTo(writer);

    public override IEnumerable<KeyValuePair<string, string>> ReadJson(JsonReader reader, Type objectType, IEnumerable<KeyValuePair<string, string>> existingValue, bool hasExistingValue, JsonSerializer serializer)
        => throw new NotSupportedException();

    /// <summary>"A.B.C" = v gives {"A":{"B":{"C":v}}}.</summary>
    public static JObject ToTree(IEnumerable<KeyValuePair<string, string>> items, char separator)
    {
        var tree = new JObject();
        foreach (var (key, value) in items)
        {
            var names = key.Split(separator);
            var node = tree;
            foreach (var name in names[..^1])
            {
                node = node[name] as JObject ?? (JObject)(node[name] = new JObject());
            }

            node[names[^1]] = value;
        }

        return tree;
    }
}
