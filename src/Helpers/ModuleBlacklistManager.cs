/*
 * Stores a user's role blacklist as JSON under FlowHtml.Roles.Blacklist; reading falls back to
 * another key and another format and rewrites what it finds under that key.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Sputnik.MetaService.Client.Abstractions;
using WE.Flow.Html.Contracts.Manifests;

namespace WE.Flow.Html.Helpers;

public class ModuleBlacklistManager
{
    private readonly IUserConfiguration _userConfiguration;
    public ModuleBlacklistManager(IUserConfiguration userConfiguration)
    {
        _userConfiguration = userConfiguration;
    }

    public async Task SaveBlacklistAsync(IEnumerable<string> list)
    {
        // Wraps the strings in a RoleBlacklist so the typed private overload does the single
        // write.
        await SaveBlacklistAsync(new RoleBlacklist(list));
    }

    private async Task SaveBlacklistAsync(RoleBlacklist blacklist)
    {
        await _userConfiguration.SetAsync<RoleBlacklist>("FlowHtml.Roles.Blacklist", blacklist);
    }

    public async Task<RoleBlacklist> GetBlacklistAsync()
    {
        var blacklist = await GetJsonBlacklistAsync();
        if (blacklist is null)
        {
            // Fallback order: JSON under the Flow3Meta key, then XML under the current key, then
            // an empty list; the result is saved as JSON so later reads can find it at the first
            // step.
            blacklist = await GetJsonBlacklistWrongKeyAsync() ?? await GetXmlBlacklistAsync() ?? new RoleBlacklist();
            await SaveBlacklistAsync(blacklist);
        }

        return blacklist;
    }

    private async Task<RoleBlacklist> GetJsonBlacklistAsync()
    {
        RoleBlacklist blacklist;
        try
        {
            // A stored value that fails JSON parsing, such as XML text, is treated as absent so
            // GetBlacklistAsync moves on to the fallbacks; other exceptions propagate.
            blacklist = await _userConfiguration.GetAsync<RoleBlacklist>("FlowHtml.Roles.Blacklist");
        }
        catch (JsonReaderException)
        {
            blacklist = null;
        }

        return blacklist;
    }

    private async Task<RoleBlacklist> GetJsonBlacklistWrongKeyAsync()
    {
        RoleBlacklist blacklist;
        try
        {
            blacklist = await _userConfiguration.GetAsync<RoleBlacklist>("Flow3Meta.Roles.Blacklist");
        }
        catch (JsonReaderException)
        {
            blacklist = null;
        }

        return blacklist;
    }

    private async Task<RoleBlacklist> GetXmlBlacklistAsync()
    {
        RoleBlacklist blacklist;
        try
        {
            // Reads the same key as GetJsonBlacklistAsync, but parses the value with
            // XmlStringSerializer instead of JSON.
            blacklist = await _userConfiguration.GetAsync<RoleBlacklist>("FlowHtml.Roles.Blacklist", new XmlStringSerializer<RoleBlacklist>());
        }
        catch (JsonReaderException)
        {
            blacklist = null;
        }

        return blacklist;
    }
}
