/*
 * Holds an integer rank per string key and two string lists; the constructor starts all three as
 * empty, non-null collections.
 */
using System.Collections.Generic;

namespace WE.Flow.Html.Entities;

public class HomeConfig
{
    public IDictionary<string, int> SortOrder { get; set; }

    public IList<string> Blacklist { get; set; }

    public IList<string> Whitelist { get; set; }

    public HomeConfig()
    {
        SortOrder = new Dictionary<string, int>();
        Blacklist = new List<string>();
        Whitelist = new List<string>();
    }
}
