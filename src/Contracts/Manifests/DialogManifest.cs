/*
 * A dialog's component manifest; it adds nothing to ComponentManifest.
 */
namespace WE.Flow.Html.Contracts.Manifests;

public class DialogManifest : ComponentManifest
{
}
