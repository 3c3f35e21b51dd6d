/*
 * Converts objects of a reference type to and from XML text, mapping null to an empty string and
 * empty text back to null.
 */
using System.IO;
using System.Xml.Serialization;
using Sputnik.MetaService.Client.Abstractions;

namespace WE.Flow.Html.Helpers;

public class XmlStringSerializer<T> : IStringSerializer<T>
    where T : class
{
    public T Deserialize(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return null;
        }

        var serializer = new XmlSerializer(typeof(T));
        using var reader = new StringReader(value);

        return (T)serializer.Deserialize(reader);
    }

    public string Serialize(T value)
    {
        if (value is null)
        {
            return string.Empty;
        }

        // Uses the runtime type rather than T, so a subclass of T is written with its own members.
        var serializer = new XmlSerializer(value.GetType());
        using var writer = new StringWriter();

        serializer.Serialize(writer, value);

        return writer.ToString();
    }
}
