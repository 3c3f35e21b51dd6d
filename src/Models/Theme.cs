/*
 * A theme's id and name; WorkspaceModel lists these in Themes.
 */
namespace WE.Flow.Html.Models;

public class Theme
{
    public string Id { get; set; }

    public string Name { get; set; }
}
