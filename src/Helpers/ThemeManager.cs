/*
 * Keeps the list of available themes and the user's theme choice: selections are checked against
 * the list and stored in user configuration, and reads fall back from the stored id to the
 * configured default and then to the built-in default id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sputnik.MetaService.Client.Abstractions;
using WE.Flow.Html.Models;

namespace WE.Flow.Html.Helpers;

public class ThemeManager
{
    private readonly List<Theme> _themes;
    private readonly IUserConfiguration _userConfiguration;
    private readonly IConfigurationReader _configurationReader;
    private const string _defaultThemeId = "evrilia";

    public ThemeManager(IUserConfiguration userConfiguration, IConfigurationReader configurationReader)
    {
        _userConfiguration = userConfiguration;
        _configurationReader = configurationReader;
        // The list is built per instance, so the experimental setting is read when the manager is
        // constructed; the two fixed themes are always present, which the First lookups below rely
        // on.
        _themes = new List<Theme>
        {
            new Theme { Id = _defaultThemeId, Name = "Evrilia" },
            new Theme { Id = "classic", Name = "Lifecare Classic" }
        };

        if (IncludeExperimentalThemes())
        {
            _themes.Add(new Theme { Id = "barbie", Name = "Barbie (exp)" });
        }
    }

    private bool IncludeExperimentalThemes()
    {
        // A missing or unreadable setting leaves experimental themes out.
        return _configurationReader.TryGetBool("FlowHtml.Settings.ThemeExperimental", out var value) ? value : false;
    }

    internal Theme[] ListThemes() => _themes.ToArray();

    internal async Task SelectThemeAsync(string id)
    {
        if (string.IsNullOrEmpty(id) || !IsValidThemeId(id))
        {
            // Rejects empty or unknown ids with NotSupportedException before anything is stored,
            // including the experimental id when that theme was not added.
            throw new System.NotSupportedException("Theme with id " + id + " not supported.");
        }

        await _userConfiguration.SetAsync("FlowHtml.SelectedTheme", id);
    }

    internal async Task<string> GetSelectedThemeIdAsync()
    {
        // A stored id is rechecked, so a theme that later disappears, such as the experimental
        // one, falls back to the configured default and then to evrilia.
        var themeOverride = await _userConfiguration.GetAsync<string>("FlowHtml.SelectedTheme");
        if (IsValidThemeId(themeOverride))
        {
            return themeOverride;
        }

        if (_configurationReader.TryGetString("FlowHtml.Settings.ThemeDefault", out var themeDefault) && IsValidThemeId(themeDefault))
        {
            return themeDefault;
        }

        return _defaultThemeId;
    }

    private bool IsValidThemeId(string id) => !string.IsNullOrEmpty(id) && _themes.Any(theme => theme.Id == id);

    internal async Task<Theme> GetCurrentThemeAsync()
    {
        var selectedThemeId = await GetSelectedThemeIdAsync().ConfigureAwait(false);

        // This lookup cannot fail to match, because GetSelectedThemeIdAsync only returns ids found
        // in the list or the default id, which is always in it.
        return _themes.First(theme => theme.Id == selectedThemeId);
    }

    internal Theme GetStandardTheme()
    {
        return _themes.First(theme => theme.Id == _defaultThemeId);
    }

    internal Theme GetClassicTheme()
    {
        return _themes.First(theme => theme.Id == "classic");
    }
}
