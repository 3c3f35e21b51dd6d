// Stand-in for the platform's meta service client: turns a stored setting's text into a value and back.
namespace Sputnik.MetaService.Client.Abstractions;

public interface IStringSerializer<T>
{
    T Deserialize(string value);

    string Serialize(T value);
}
