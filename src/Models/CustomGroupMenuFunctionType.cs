/*
 * The custom group menu function kinds; only SelectPerson is defined.
 */
namespace WE.Flow.Html.Models;

public enum CustomGroupMenuFunctionType
{
    SelectPerson
}
