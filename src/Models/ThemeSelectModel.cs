/*
 * Wraps one id string, as SingleModuleModel does.
 */
namespace WE.Flow.Html.Models;

public class ThemeSelectModel
{
    public string Id { get; set; }
}
