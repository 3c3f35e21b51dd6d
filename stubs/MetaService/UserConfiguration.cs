// Stand-in for the platform's user settings: the signed-in user's values, kept in the meta store under
// Users.{name}. as Newtonsoft JSON text.
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Sputnik.MetaService.Client.Abstractions;

namespace Sputnik.MetaService.Client;

public class UserConfiguration(MetaStore store, IHttpContextAccessor httpContextAccessor) : IUserConfiguration
{
    private string UserKey(string key) => $"Users.{httpContextAccessor.HttpContext.User.Identity.Name}.{key}";

    public Task<T> GetAsync<T>(string key)
        => Task.FromResult(store.TryGetString(UserKey(key), out var text) ? JsonConvert.DeserializeObject<T>(text) : default);

    public Task<T> GetAsync<T>(string key, IStringSerializer<T> serializer)
    {
        store.TryGetString(UserKey(key), out var text);
        return Task.FromResult(serializer.Deserialize(text));
    }

    public Task SetAsync<T>(string key, T value)
        => store.SetAsync(UserKey(key), value is null ? null : JsonConvert.SerializeObject(value));
}
