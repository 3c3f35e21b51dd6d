/*
 * Wraps one id string as its only property.
 */
namespace WE.Flow.Html.Models;

public class SingleModuleModel
{
    public string Id { get; set; }
}
