using Sputnik.MetaService.Client.Abstractions;
using WE.Flow.Html.Contracts.Interfaces;

namespace WE.Flow.Html.Helpers;

/// <summary>
/// Features and the environment as meta sets them: a feature is on where Common.Features.{name} is true,
/// and production is assumed unless Common.Domain.NotProdEnvironment is true.
/// </summary>
public class FeatureControlLite : IFeatureControlLite
{
    private readonly IConfigurationReader _configurationReader;

    public FeatureControlLite(IConfigurationReader configurationReader)
    {
        _configurationReader = configurationReader;
    }

    public async Task<bool> ProductionMode()
    {
        var (_, notProduction) = await _configurationReader.TryGetBoolAsync("Common.Domain.NotProdEnvironment");
        return !notProduction;
    }

    public async Task<bool> HasFeatureAsync(string name)
    {
        var (_, hasFeature) = await _configurationReader.TryGetBoolAsync("Common.Features." + name);
        return hasFeature;
    }
}
