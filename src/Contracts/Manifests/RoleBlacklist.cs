namespace WE.Flow.Html.Contracts.Manifests;

/// <summary>
/// The role ids that a user has hidden; stored as JSON, and read from XML where older settings hold it.
/// </summary>
public class RoleBlacklist
{
    public List<string> Blacklist { get; set; }

    public RoleBlacklist()
    {
        Blacklist = new List<string>();
    }

    public RoleBlacklist(IEnumerable<string> blacklist)
    {
        Blacklist = new List<string>(blacklist);
    }
}
