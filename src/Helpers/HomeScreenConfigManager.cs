/*
 * Declares a public class with no members in the helpers namespace.
 */
namespace WE.Flow.Html.Helpers;

public class HomeScreenConfigManager
{
}
