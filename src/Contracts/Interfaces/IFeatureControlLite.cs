/*
 * Reports production mode and whether a named feature is switched on.
 */
namespace WE.Flow.Html.Contracts.Interfaces;

public interface IFeatureControlLite
{
    Task<bool> ProductionMode();

    Task<bool> HasFeatureAsync(string name);
}
