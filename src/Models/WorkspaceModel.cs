/*
 * Gathers the state of one workspace in a plain property bag with no logic: the component
 * manifests of each menu, dialog and tab, user and environment facts, themes, inactivity timeouts,
 * meta configurations and license bundles.
 */
using Newtonsoft.Json.Linq;
using WE.Flow.Html.Contracts.Manifests;

namespace WE.Flow.Html.Models;

public class WorkspaceModel
{
    public int ClientLogLevel { get; set; }

    public MenuManifest ConfigMenuManifest { get; set; }

    public MenuManifest ConfigMenuManifest2 { get; set; }

    public ComponentManifest CreditComponentManifest { get; set; }

    public MenuManifest CustomGroupMenuManifest { get; set; }

    public string EnvironmentDescription { get; set; }

    public DialogManifest InspectorDialogManifest { get; set; }

    public string LogoutUrl { get; set; }

    public string ModuleDescription { get; set; }

    public bool ProductionMode { get; set; }

    /// <summary>
    /// A plain list of ids, not the RoleBlacklist class that wraps one.
    /// </summary>
    public List<string> RoleBlacklist { get; set; }

    public string RuntimeContext { get; set; }

    public MenuManifest SearchMenuManifest { get; set; }

    public SelectedProduct SelectedProduct { get; set; }

    public string SelectedTheme { get; set; }

    public string SingleModule { get; set; }

    public MenuManifest StatisticsMenuManifest { get; set; }

    public MenuManifest CompilationsMenuManifest { get; set; }

    public MenuManifest SupportDocumentMenuManifest { get; set; }

    public MenuManifest BackgroundJobsMenuManifest { get; set; }

    public bool SystemInformation { get; set; }

    public string SystemVersion { get; set; }

    public Theme[] Themes { get; set; }

    public UserContextTabManifest ThemeSelectorManifest { get; set; }

    public string UserId { get; set; }

    public string UserName { get; set; }

    public ICollection<UserContextTabManifest> UserContextTabManifests { get; set; }

    public bool UseProductSelector { get; set; }

    public int InactivityTimeout { get; set; }

    public int InactivityDialogTimeout { get; set; }

    public int InactivityDialogTimeoutUnsaved { get; set; }

    /// <summary>
    /// Starts empty rather than null, so a new model always has a list to add to; LicenseBundles
    /// does the same.
    /// </summary>
    public List<JObject> MetaConfigs { get; set; } = new List<JObject>();

    public List<LicenseBundle> LicenseBundles { get; set; } = new List<LicenseBundle>();
}
