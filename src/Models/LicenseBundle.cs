/*
 * Carries one license bundle's path; WorkspaceModel holds a list of these.
 */
namespace WE.Flow.Html.Models;

public class LicenseBundle
{
    public string Path { get; set; }
}
