/*
 * Returns the file version read from the disk file of the assembly that contains this code.
 */
using System.Diagnostics;
using System.Reflection;

namespace WE.Flow.Html.Helpers;

public static class VersionHelper
{
    public static string GetVersion()
    {
        return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
    }
}
