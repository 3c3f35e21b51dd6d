// Stand-in for the platform's meta service client: the signed-in user's own settings.
namespace Sputnik.MetaService.Client.Abstractions;

public interface IUserConfiguration
{
    Task<T> GetAsync<T>(string key);

    Task<T> GetAsync<T>(string key, IStringSerializer<T> serializer);

    Task SetAsync<T>(string key, T value);
}
