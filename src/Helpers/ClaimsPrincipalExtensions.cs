/*
 * Extension methods that read single claim values from a principal, all built on TryGet; required
 * claims throw when absent, while optional ones fall back in a fixed order.
 */
using Sputnik.Security.Claims;
using System;
using System.Security.Claims;

namespace WE.Flow.Html.Helpers;

internal static class ClaimsPrincipalExtensions
{
    /// <summary>
    /// Throws InvalidOperationException instead of returning null when no authentication method
    /// claim is present.
    /// </summary>
    public static string GetIdpMethod(this ClaimsPrincipal principal)
        => !principal.TryGet(ClaimTypes.AuthenticationMethod, out var value)
            ? throw new InvalidOperationException("The current principal do not have any AuthenticationMethod claim.")
            : value;

    public static string GetActor(this ClaimsPrincipal principal)
        => !principal.TryGet(ClaimTypes.Actor, out var value)
            ? throw new InvalidOperationException("The current principal do not have any Actor claim.")
            : value;

    public static string GetUserName(this ClaimsPrincipal principal)
    {
        // The person-name claim wins over the standard Name claim; with neither present, the
        // result is null.
        if (principal.TryGet("http://schemas.zaltaria.net/2013/03/identity/claims/personname", out var userDisplayName))
        {
            return userDisplayName;
        }

        if (principal.TryGet(ClaimTypes.Name, out var userLoginName))
        {
            return userLoginName;
        }

        return null;
    }

    public static string GetUserId(this ClaimsPrincipal principal)
    {
        // Ids follow the same kind of order: the user id claim first, then the person id claim,
        // else null.
        if (principal.TryGet("http://schemas.zaltaria.net/2013/03/identity/claims/tssuserid", out var tssUserId))
        {
            return tssUserId;
        }

        if (principal.TryGet("http://schemas.zaltaria.net/2013/03/identity/claims/personid", out var personId))
        {
            return personId;
        }

        return null;
    }

    public static int GetLevelOfAssurance(this ClaimsPrincipal principal)
    {
        if (principal.TryGet("http://schemas.zaltaria.net/2013/03/identity/claims/levelofassurance", out var s))
        {
            // The parse result is ignored, so a non-numeric value such as "high" leaves value at
            // 0, the same as a missing claim.
            int.TryParse(s, out var value);
            return value;
        }

        return 0;
    }

    public static bool TryGet(this ClaimsPrincipal principal, string type, out string value)
        => principal.TryFindFirstValue(type, out value);
}
