/*
 * Names six group menu function kinds, from Configuration to BackgroundJobs.
 */
namespace WE.Flow.Html.Models;

public enum GroupMenuFunctionType
{
    Configuration,
    Search,
    Statistics,
    Compilations,
    Library,
    BackgroundJobs
}
