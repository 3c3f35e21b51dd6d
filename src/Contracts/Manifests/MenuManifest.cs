/*
 * A menu's component manifest, with its toolbar entry and default parameters as raw JSON.
 */
using Newtonsoft.Json.Linq;
using WE.Flow.Html.Contracts.Manifests.Components;

namespace WE.Flow.Html.Contracts.Manifests;

public class MenuManifest : ComponentManifest
{
    public ToolbarItemManifest ToolbarItem { get; set; }

    public JObject DefaultParameters { get; set; }
}
