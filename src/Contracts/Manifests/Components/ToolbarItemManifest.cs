/*
 * The icon, tooltip, name and order of a menu's toolbar entry.
 */
namespace WE.Flow.Html.Contracts.Manifests.Components;

public class ToolbarItemManifest
{
    public string Icon { get; set; }

    public string Tooltip { get; set; }

    public string Name { get; set; }

    public int Order { get; set; }
}
