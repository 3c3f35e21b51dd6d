/*
 * A user-context tab's component manifest, with its icon and order.
 */
namespace WE.Flow.Html.Contracts.Manifests;

public class UserContextTabManifest : ComponentManifest
{
    public string Icon { get; set; }

    public int Order { get; set; }
}
