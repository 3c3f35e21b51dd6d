/*
 * Serves the web client's start-up data and its per-user settings. GetWorkspace builds a
 * WorkspaceModel from three sources: fixed menu, dialog, component and tab manifests;
 * configuration and feature values read by dotted key paths; and values taken from the signed-in
 * user's claims. The POST and DELETE actions store the selected product, single-module mode, theme
 * and module blacklist, and the next GetWorkspace call reads them back. Per-user keys include the
 * actor claim, so one user can hold separate settings for each actor. After the model is built,
 * extra configuration subtrees are appended to MetaConfigs in a fixed sequence.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sputnik.Localization.MetaScript;
using Sputnik.MetaService.Client.Abstractions;
using Sputnik.Runtime.Abstractions;
using Sputnik.SysLog.Client.Abstractions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Xml.Serialization;
using WE.Flow.Html.Contracts.Interfaces;
using WE.Flow.Html.Contracts.Manifests;
using WE.Flow.Html.Contracts.Manifests.Components;
using WE.Flow.Html.Helpers;
using WE.Flow.Html.Models;

namespace WE.Flow.Html.Controllers
{
    /// <summary>
    /// Every action requires authorization, which is what lets the helpers below read the actor and
    /// user id from User; the route makes each action name a URL segment, e.g.
    /// api/Workspace/GetWorkspace.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/[controller]/[action]")]
    public class WorkspaceController : ControllerBase
    {
        /// <summary>
        /// Keyed configuration source read through both async and synchronous Try methods; a failed
        /// Try read is treated below as an absent value rather than an error.
        /// </summary>
        private readonly IConfigurationReader _configurationReader;
        private readonly IFeatureControlLite _featureControl;
        private readonly IRuntimeInformation _runtimeInformation;
        /// <summary>
        /// Per-user key/value store; every key written or read through it here is built from a
        /// prefix, the actor claim and a setting name.
        /// </summary>
        private readonly IUserConfiguration _userConfiguration;
        private readonly IStringLocalizer _stringLocalizer;
        private readonly IdentityPortalHelperLite _identityPortalHelperLite;
        private readonly ModuleBlacklistManager _moduleBlacklistManager;
        private readonly ThemeManager _themeManager;
        private readonly IdentityWebHelperLite _identityWebHelper;
        private readonly ISysLogger<WorkspaceController> _sysLogger;

        /// <summary>
        /// Dependencies are injected and stored as given, with no null checks.
        /// </summary>
        public WorkspaceController(
            IConfigurationReader configurationReader,
            IFeatureControlLite featureControl,
            IRuntimeInformation runtimeInformation,
            IUserConfiguration userConfiguration,
            IStringLocalizer stringLocalizer,
            IdentityPortalHelperLite identityPortalHelperLite,
            ModuleBlacklistManager moduleBlacklistManager,
            ThemeManager themeManager,
            IdentityWebHelperLite identityWebHelper,
            ISysLogger<WorkspaceController> sysLogger
            )
        {
            _configurationReader = configurationReader;
            _featureControl = featureControl;
            _runtimeInformation = runtimeInformation;
            _userConfiguration = userConfiguration;
            _stringLocalizer = stringLocalizer;
            _identityPortalHelperLite = identityPortalHelperLite;
            _moduleBlacklistManager = moduleBlacklistManager;
            _themeManager = themeManager;
            _identityWebHelper = identityWebHelper;
            _sysLogger = sysLogger;
        }

        #region Public methods

        /// <summary>
        /// Get the workspace manifest
        /// </summary>
        /// <response code="200">The produced workspace manifest.</response>
        [HttpGet]
        public async Task<ActionResult<WorkspaceModel>> GetWorkspace()
        {

            // The only menu in this method with ReuseInstance false; its DefaultParameters hold
            // the enum member name as text and a translation key, not translated text, as the
            // title.
            var selectPersonGroupMenuManifest = new MenuManifest
            {
                Id = "FlowHtml.CustomSearchMenu",
                ReuseInstance = false,
                ViewUrl = "text!flow/viewModels/CustomGroupMenu.html",
                Name = "CustomSearch",
                Namespace = "default",
                ToolbarItem = new ToolbarItemManifest
                {
                    Icon = "lc-icon-Search",
                    Tooltip = "FlowHtml.Translations.SearchPerson",
                    Name = "SelectPerson",
                    Order = 200
                },
                ViewModelId = "flow/viewModels/CustomGroupMenu",
                UseFormValidation = false,
                DefaultParameters = new JObject
                {
                    { "functionType", CustomGroupMenuFunctionType.SelectPerson.ToString() },
                    {
                        "title",
                        "FlowHtml.Translations.SearchPerson"
                    }
                }
            };

            // Has no DefaultParameters, unlike the GroupMenu-based menus; Order int.MaxValue is
            // the largest value used, and background jobs uses int.MaxValue - 1 so the two stay
            // adjacent at the high end of the Order range.
            var configMenuManifest = new MenuManifest
            {
                Id = "FlowHtml.ConfigMenu",
                ReuseInstance = true,
                ViewUrl = "text!flow/viewModels/ConfigMenu.html",
                Name = "Configuration",
                Namespace = "default",
                ToolbarItem = new ToolbarItemManifest
                {
                    Icon = "lc-icon-Settings",
                    Tooltip = "FlowHtml.Translations.Configuration",
                    Name = "Configuration",
                    Order = int.MaxValue
                },
                ViewModelId = "flow/viewModels/ConfigMenu",
                UseFormValidation = false
            };

            // Shares GroupMenu.html and its view model with the search, statistics, compilations,
            // library and background-jobs menus; the functionType parameter is what tells them
            // apart.
            var configMenuManifest2 = new MenuManifest
            {
                Id = "FlowHtml.ConfigMenu2",
                ReuseInstance = true,
                ViewUrl = "text!flow/viewModels/GroupMenu.html",
                Name = "Configuration",
                Namespace = "default",
                ToolbarItem = new ToolbarItemManifest
                {
                    Icon = "lc-icon-Settings",
                    Tooltip = "FlowHtml.Translations.Configuration",
                    Name = "Configuration",
                    Order = int.MaxValue
                },
                ViewModelId = "flow/viewModels/GroupMenu",
                UseFormValidation = false,
                DefaultParameters = new JObject
                {
                    { "functionType", GroupMenuFunctionType.Configuration.ToString() },
                    {
                        "title",
                        "FlowHtml.Translations.Configuration"
                    }
                }
            };

            // Toolbar orders here run 200 (custom search), then 210 to 213 for search, statistics,
            // compilations and library, which keeps these five in a fixed relative order.
            var searchMenuManifest = new MenuManifest
            {
                Id = "FlowHtml.SearchMenu",
                ReuseInstance = true,
                ViewUrl = "text!flow/viewModels/GroupMenu.html",
                Name = "Search",
                Namespace = "default",
                ToolbarItem = new ToolbarItemManifest
                {
                    Icon = "lc-icon-Binoculars",
                    Tooltip = "FlowHtml.Translations.Search",
                    Name = "Search",
                    Order = 210
                },
                ViewModelId = "flow/viewModels/GroupMenu",
                UseFormValidation = false,
                DefaultParameters = new JObject
                {
                    { "functionType", GroupMenuFunctionType.Search.ToString() },
                    {
                        "title",
                        "FlowHtml.Translations.Search"
                    }
                }
            };

            var statisticsMenuManifest = new MenuManifest
            {
                Id = "FlowHtml.StatisticsMenu",
                ReuseInstance = true,
                ViewUrl = "text!flow/viewModels/GroupMenu.html",
                Name = "Statistics",
                Namespace = "default",
                ToolbarItem = new ToolbarItemManifest
                {
                    Icon = "lc-icon-Chart-column",
                    Tooltip = "FlowHtml.Translations.Statistics",
                    Name = "Statistics",
                    Order = 211
                },
                ViewModelId = "flow/viewModels/GroupMenu",
                UseFormValidation = false,
                DefaultParameters = new JObject
                {
                    { "functionType", GroupMenuFunctionType.Statistics.ToString() },
                    {
                        "title",
                        "FlowHtml.Translations.Statistics"
                    }
                }
            };

            var compilationsMenuManifest = new MenuManifest
            {
                Id = "FlowHtml.CompilationsMenu",
                ReuseInstance = true,
                ViewUrl = "text!flow/viewModels/GroupMenu.html",
                Name = "Compilations",
                Namespace = "default",
                ToolbarItem = new ToolbarItemManifest
                {
                    Icon = "lc-icon-Bullet-list",
                    Tooltip = "FlowHtml.Translations.Compilations",
                    Name = "Compilations",
                    Order = 212
                },
                ViewModelId = "flow/viewModels/GroupMenu",
                UseFormValidation = false,
                DefaultParameters = new JObject
                {
                    { "functionType", GroupMenuFunctionType.Compilations.ToString() },
                    {
                        "title",
                        "FlowHtml.Translations.Compilations"
                    }
                }
            };

            // Its Id says Library while the variable and the model property say support document;
            // it is the only menu that adds an isLibrary flag to its parameters.
            var supportDocumentMenuManifest = new MenuManifest
            {
                Id = "FlowHtml.LibraryMenu",
                ReuseInstance = true,
                ViewUrl = "text!flow/viewModels/GroupMenu.html",
                Name = "Library",
                Namespace = "default",
                ToolbarItem = new ToolbarItemManifest
                {
                    Icon = "lc-icon-Books",
                    Tooltip = "FlowHtml.Translations.Library",
                    Name = "Library",
                    Order = 213
                },
                ViewModelId = "flow/viewModels/GroupMenu",
                UseFormValidation = false,
                DefaultParameters = new JObject
                {
                    { "functionType", GroupMenuFunctionType.Library.ToString() },
                    {
                        "title",
                        "FlowHtml.Translations.Library"
                    },
                    { "isLibrary", true }
                }
            };

            // Order int.MaxValue - 1 puts it right next to the configuration menus at
            // int.MaxValue; its Name contains a space, unlike the other menu names.
            var backgroundJobsMenuManifest = new MenuManifest
            {
                Id = "FlowHtml.BackgroundJobMenu",
                ReuseInstance = true,
                ViewUrl = "text!flow/viewModels/GroupMenu.html",
                Name = "Background jobs",
                Namespace = "default",
                ToolbarItem = new ToolbarItemManifest
                {
                    Icon = "lc-icon-Server",
                    Tooltip = "FlowHtml.Translations.BackgroundJobs",
                    Name = "Background jobs",
                    Order = int.MaxValue - 1
                },
                ViewModelId = "flow/viewModels/GroupMenu",
                UseFormValidation = false,
                DefaultParameters = new JObject
                {
                    { "functionType", GroupMenuFunctionType.BackgroundJobs.ToString() },
                    {
                        "title",
                        "FlowHtml.Translations.BackgroundJobs"
                    }
                }
            };

            // A dialog rather than a menu, so it carries no toolbar item and no default
            // parameters.
            var inspectorDialogManifest = new DialogManifest
            {
                Id = "FlowHtml.Inspector",
                ReuseInstance = true,
                ViewUrl = "text!flow/viewModels/Inspector.html",
                Name = "Inspector",
                Namespace = "default",
                ViewModelId = "flow/viewModels/InspectorViewModel",
                UseFormValidation = false
            };

            // Name is a translation key rather than display text, and HasNoWorkingContext is set
            // only on this manifest.
            var creditManifest = new ComponentManifest
            {
                Id = "FlowHtml.Credit",
                ReuseInstance = true,
                ViewUrl = "text!flow/viewModels/LicenseContainer.html",
                Name = "FlowHtml.Translations.Licenses",
                Namespace = "default",
                HasNoWorkingContext = true,
                ViewModelId = "flow/viewModels/LicenseContainer",
                UseFormValidation = false
            };

            // Added separately from GetUserContextTabManifests; its Order 10 places it after the
            // module selector (1) and language selector (5) when those are present.
            var themeSelectorManifest = new UserContextTabManifest()
            {
                Id = "FlowHtml.ThemeSelector",
                Icon = "lc-icon-Color-picker",
                Name = "FlowHtml.Translations.ThemeSelector",
                Namespace = "default",
                Order = 10,
                ReuseInstance = false,
                ViewModelId = "flow/viewModels/ThemeSelectorUserTab",
                ViewUrl = "text!flow/viewModels/ThemeSelectorUserTab.html"            };

            // Create the workspace model
            var model = new WorkspaceModel()
            {
                // Client log level
                ClientLogLevel = GetClientLogLevelFromMeta("FlowLog"),

                // Manifests
                ConfigMenuManifest = configMenuManifest,
                ConfigMenuManifest2 = configMenuManifest2,
                CreditComponentManifest = creditManifest,
                CustomGroupMenuManifest = selectPersonGroupMenuManifest,

                // The environment description
                EnvironmentDescription = await GetEnvironmentDescriptionAsync(),

                // The inspector dialog
                InspectorDialogManifest = inspectorDialogManifest,

                // Get the logout url (can be null)
                LogoutUrl = await GetLogoutUrlAsync(),

                // Module version
                ModuleDescription = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion,

                // Feature control
                ProductionMode = await _featureControl.ProductionMode(),

                // Role blacklist
                RoleBlacklist = (await GetModuleBlacklistAsync()).Blacklist,

                // The runtime context
                RuntimeContext = GetRuntimeContext(),

                // Manifest
                SearchMenuManifest = searchMenuManifest,

                // The selected product
                SelectedProduct = await GetSelectedProductAsync(),
                SelectedTheme = await _themeManager.GetSelectedThemeIdAsync(),

                // If this is a single module app
                SingleModule = await GetSingleModuleIfAny(),

                // Manifests
                StatisticsMenuManifest = statisticsMenuManifest,
                CompilationsMenuManifest = compilationsMenuManifest,
                SupportDocumentMenuManifest = supportDocumentMenuManifest,
                BackgroundJobsMenuManifest = backgroundJobsMenuManifest,

                // System information and version
                SystemInformation = IsActorProfessional(),
                SystemVersion = GetSystemVersion(),
                Themes = _themeManager.ListThemes(),
                ThemeSelectorManifest = themeSelectorManifest,

                // The current user id
                UserId = User.GetUserId(),

                // The user name
                UserName = User.GetUserName(),

                // Manifests
                UserContextTabManifests = GetUserContextTabManifests(),

                // Get Use ProductSelector flag
                UseProductSelector = HasFeatureProductSelector()
            };
            // Runs after the initializer because the three timeout values depend on a feature flag
            // and on the actor, and it overwrites whatever the model held.
            await SetInactivityTimeouts(model);

            // MetaConfigs entries are appended in call order: translations first, then five
            // configuration roots (each left out if its read fails), then the two Flow3 addresses.
            AddTranslationsFromMeta(model);

            await AddConfigurationFromMetaAsync("FlowHtml", model);
            await AddConfigurationFromMetaAsync("Flow3Meta.Products", model);
            await AddConfigurationFromMetaAsync("Common.Features", model);
            await AddConfigurationFromMetaAsync("Common.Culture", model);
            await AddConfigurationFromMetaAsync("Common.Domain.NotProdEnvironment", model);
            // Unlike the roots above, this entry is always added, with empty strings for addresses
            // that could not be read.
            await AddFlow3UrisFromMetaAsync(model);

            // Add cosmos license bundles
            model.LicenseBundles.Add(new LicenseBundle() { Path = "licenses.json" });
            // Two fixed, relative bundle paths are added on every call, after all configuration
            // entries.
            model.LicenseBundles.Add(new LicenseBundle() { Path = "additional_licenses.json" });

            // Return base-info about the product
            return model;
        }

        /// <summary>
        /// Serializes every localized string with a hierarchical converter given '.' as separator,
        /// matching the dotted translation keys used throughout this controller, then reparses the
        /// JSON so it can join the other JObject entries in MetaConfigs.
        /// </summary>
        private void AddTranslationsFromMeta(WorkspaceModel model)
        {
            var allStrings = _stringLocalizer.GetAllStrings();

            var metaConfiguration = JsonConvert.SerializeObject(allStrings, new[] { new Sputnik.Localization.Json.Newtonsoft.LocalizedStringsHierarchicalConverter('.') });
            model.MetaConfigs.Add(JObject.Parse(metaConfiguration));
        }

        /// <summary>
        /// Reads all items under rootKey; when the read reports failure the method returns without
        /// adding anything, so a missing root only leaves its subtree out instead of throwing.
        /// </summary>
        private async Task AddConfigurationFromMetaAsync(string rootKey, WorkspaceModel model)
        {
            var (success, metaItems) = await _configurationReader.TryGetItemsAsync(rootKey, int.MaxValue, true);
            if (success)
            {
                // The hierarchical converter produces a JSON string, which is parsed back into a
                // JObject so every MetaConfigs entry has the same type.
                var metaJson = JsonConvert.SerializeObject(metaItems, new[] { new Sputnik.MetaService.Client.Json.Newtonsoft.ConfigurationItemsHierarchicalConverter() });
                model.MetaConfigs.Add(JObject.Parse(metaJson));
            }
        }

        private async Task AddFlow3UrisFromMetaAsync(WorkspaceModel model)
        {
            // The anonymous object's nesting mirrors the key path Public.Address.*, so
            // JObject.FromObject yields the same nested shape as the configuration subtrees; the
            // underscore property names pass into JSON unchanged.
            var treeItem = new
            {
                Public = new
                {
                    Address = new
                    {
                        we_flow3_Public = await GetUriOrEmptyStringAsync("Public.Address.we_flow3_Public"),
                        we_flow3_Intranet = await GetUriOrEmptyStringAsync("Public.Address.we_flow3_Intranet")
                    }
                }
            };

            model.MetaConfigs.Add(JObject.FromObject(treeItem));
        }

        /// <summary>
        /// Returns an empty string when the URI read fails, so the client always receives both
        /// address properties, never a missing one.
        /// </summary>
        private async Task<string> GetUriOrEmptyStringAsync(string key)
        {
            var (success, uri) = await _configurationReader.TryGetUriAsync(key);
            return success ? uri.ToString() : string.Empty;
        }

        /// <summary>
        /// Joins the names of all runtime contexts with commas, e.g. contexts named A and B give
        /// "A,B"; when there are none, or the joined text is only whitespace, the Public context
        /// name is used instead.
        /// </summary>
        private string GetRuntimeContext()
        {
            var runtimeContexts = _runtimeInformation.GetRuntimeContexts();
            var runtimeContext = string.Join(",", runtimeContexts.Select(rc => rc.Name));

            // If there is none we make a default, which is "Public"
            if (string.IsNullOrWhiteSpace(runtimeContext))
            {
                runtimeContext = RuntimeContext.Public.Name;
            }

            return runtimeContext;
        }

        /// <summary>
        /// Exact, case-sensitive comparison with the literal actor name; any other actor, including
        /// a missing one, gives false. The result feeds SystemInformation.
        /// </summary>
        private bool IsActorProfessional()
        {
            return User.GetActor() == "Actor_Professional";
        }

        /// <summary>
        /// A missing description becomes an empty string, never null.
        /// </summary>
        private async Task<string> GetEnvironmentDescriptionAsync()
        {
            var (gotDescription, environmentDescription) = await _configurationReader.TryGetStringAsync("Common.Domain.EnvironmentDescription");
            return gotDescription ? environmentDescription : string.Empty;
        }

        /// <summary>
        /// GetWorkspace uses only the Blacklist property of the returned object.
        /// </summary>
        private async Task<RoleBlacklist> GetModuleBlacklistAsync()
        {
            return await _moduleBlacklistManager.GetBlacklistAsync();
        }

        /// <summary>
        /// Passes the posted names straight to the manager, which replaces the stored blacklist,
        /// and answers 204 with no body.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> SaveBlacklist(IEnumerable<string> blacklist)
        {
            await _moduleBlacklistManager.SaveBlacklistAsync(blacklist);

            return NoContent();
        }

        /// <summary>
        /// Three outcomes: feature off sets all three timeouts to 0; the Actor_Client actor reads
        /// two citizen values and forces the unsaved-changes timeout to 0; every other actor reads
        /// all three professional values.
        /// </summary>
        private async Task SetInactivityTimeouts(WorkspaceModel model)
        {
            // The feature check comes first, so none of the timeout keys is read while the feature
            // is off.
            if (await _featureControl.HasFeatureAsync("Flow3_InactivityTimeout"))
            {
                if (User.GetActor() == "Actor_Client")
                {
                    model.InactivityTimeout = await _configurationReader.GetIntAsync("Flow3Meta.Settings.InactivityTimeoutCitizen");
                    model.InactivityDialogTimeout = await _configurationReader.GetIntAsync("Flow3Meta.Settings.InactivityDialogTimeoutCitizen");
                    model.InactivityDialogTimeoutUnsaved = 0;
                }
                else //For all other users than Client
                {
                    model.InactivityTimeout = await _configurationReader.GetIntAsync("Flow3Meta.Settings.InactivityTimeoutProfessional");
                    model.InactivityDialogTimeout = await _configurationReader.GetIntAsync("Flow3Meta.Settings.InactivityDialogTimeoutProfessional");
                    model.InactivityDialogTimeoutUnsaved = await _configurationReader.GetIntAsync("Flow3Meta.Settings.InactivityDialogTimeoutUnsavedProfessional");
                }
            }
            else // No related feature.
            {
                model.InactivityTimeout = 0;
                model.InactivityDialogTimeout = 0;
                model.InactivityDialogTimeoutUnsaved = 0;
            }
        }

        /// <summary>
        /// Reads the key Flow3Meta.&lt;actor&gt;.SelectedProduct, e.g.
        /// Flow3Meta.Actor_Client.SelectedProduct for the client actor. Only a JsonReaderException
        /// starts the XML fallback; any other exception from the first read propagates to the
        /// caller.
        /// </summary>
        private async Task<SelectedProduct> GetSelectedProductAsync()
        {
            var actor = User.GetActor();
            try
            {
                return await _userConfiguration.GetAsync<SelectedProduct>("Flow3Meta." + actor + ".SelectedProduct");
            }
            catch (JsonReaderException e)
            {
                // Handle broken remembered SelectedProduct setting.
                var sysLog = _sysLogger
                    .BuildUpon()
                    .AddContext("User", User.GetUserId())
                    .Build();
                // The log entry carries the user id as context, so failed parses can be traced to
                // the affected user.
                sysLog.LogError("Failed to parse remembered settings.", e);

                // Migrate from XmlStringSerializer to Default serializer.
                try
                {
                    // Retries the same key with the XML serializer. When that yields a value, it
                    // is rewritten with the default serializer, so later reads parse as JSON and
                    // this branch is not taken again.
                    var selectedProduct = await _userConfiguration.GetAsync<SelectedProduct>("Flow3Meta." + actor + ".SelectedProduct", new XmlStringSerializer<SelectedProduct>());
                    if (selectedProduct != null)
                    {
                        // The ActionResult returned by the action method is discarded; only its
                        // write to user configuration matters here.
                        await SaveSelectedProduct(selectedProduct);
                        return selectedProduct;
                    }
                }
                catch (Exception)
                {
                    // Nevermind. We don't have to handle this exception. We're just asking 'old' XML serialized settings if they even exist.
                }
            }

            // Reached only after a JSON parse failure whose XML fallback threw or found nothing; a
            // stored value that is simply absent returns from the first read instead.
            return null;
        }

        /// <summary>
        /// Overwrites the actor-scoped product setting with the posted object as given.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> SaveSelectedProduct(SelectedProduct selectedProduct)
        {
            var actor = User.GetActor();
            await _userConfiguration.SetAsync("Flow3Meta." + actor + ".SelectedProduct", selectedProduct);

            return NoContent();
        }

        /// <summary>
        /// Writes a new empty SelectedProduct rather than removing the key; HasSelectedProduct
        /// checks Id as well as null, so a cleared entry counts as no selection only if a
        /// default-constructed SelectedProduct has a null Id.
        /// </summary>
        [HttpDelete]
        public async Task<ActionResult> ClearSelectedProduct()
        {
            var actor = User.GetActor();
            await _userConfiguration.SetAsync("Flow3Meta." + actor + ".SelectedProduct", new SelectedProduct());

            return NoContent();
        }

        /// <summary>
        /// Goes through GetSelectedProductAsync, so calling it can trigger the XML-to-JSON
        /// migration write as a side effect.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult<bool>> HasSelectedProduct()
        {
            var remembered = await GetSelectedProductAsync();
            // True only when a product was read and it has an Id.
            return Ok(remembered != null && remembered.Id != null);
        }

        /// <summary>
        /// Stores only model.Id under FlowHtml.&lt;actor&gt;.SingleModule. Note the FlowHtml
        /// prefix, unlike the Flow3Meta prefix used for the product.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> EnterSingleModuleMode(SingleModuleModel model)
        {
            var actor = User.GetActor();
            await _userConfiguration.SetAsync("FlowHtml." + actor + ".SingleModule", model.Id);
            return NoContent();
        }

        [HttpPost]
        public async Task<ActionResult> ExitSingleModuleMode()
        {
            var actor = User.GetActor();
            // Writes null rather than deleting the key; GetSingleModuleIfAny then returns whatever
            // the store gives back for that value.
            await _userConfiguration.SetAsync<string>("FlowHtml." + actor + ".SingleModule", null);
            return NoContent();
        }

        /// <summary>
        /// Its result is placed in SingleModule, which tells the client whether single-module mode
        /// is on and for which module.
        /// </summary>
        private async Task<string> GetSingleModuleIfAny()
        {
            var actor = User.GetActor();
            return await _userConfiguration.GetAsync<string>("FlowHtml." + actor + ".SingleModule");
        }

        /// <summary>
        /// When identity-web authentication is in use, its helper supplies the URL synchronously;
        /// otherwise the sign-out endpoint comes from the portal helper.
        /// </summary>
        private async Task<string> GetLogoutUrlAsync()
        {
            bool useIdentityWebAuthentication = await _identityWebHelper.UseIdentityWebAuthentication();
            if (useIdentityWebAuthentication)
            {
                return _identityWebHelper.GetLogoutUrl();
            }
            else
            {
                // Open Id Connect
                return await _identityPortalHelperLite.GetSignOutEndpointAsync();
            }
        }

        /// <summary>
        /// Returns null when the current level is absent, and the level alone when no creation date
        /// is found or the date does not parse. Otherwise the level is followed by the translated
        /// week letter and week number, e.g. level X, letter W and week 5 give "X (W5)".
        /// </summary>
        private string GetSystemVersion()
        {
            // Uses the synchronous Try reads, unlike the async reads in GetWorkspace.
            if (!_configurationReader.TryGetString("LifecareInstaller.Installation.Current.Level", out var currentLevel))
                return null;

            // Find in meta when the installation was made. In LiS it is found under "Installation.Manifest.Created",
            // and in wemanage/deploymentservice under: "LifecareInstaller.Installation.Manifest.Created"
            if (!_configurationReader.TryGetString("Installation.Manifest.Created", out var createdString)
                && !_configurationReader.TryGetString("LifecareInstaller.Installation.Manifest.Created", out createdString))
                return currentLevel;

            // Convert the string representation of the DateTime to the actual DateTime type, else return the current level.
            if (!DateTime.TryParse(createdString, out var createdDate))
                return currentLevel;

            // Calculate the lis major version from the week number of the date the installation was created in meta.
            var weekNumber = CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(createdDate, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);

            // Fetch the week letter property from the translations and return the calculated version.
            var translatedWeekLetter = _stringLocalizer["FlowHtml.Translations.WeekLetter"].Value;
            var lisMajorVersion = $"{currentLevel} ({translatedWeekLetter}{weekNumber})";

            return lisMajorVersion;
        }

        /// <summary>
        /// Build the user context tabs from the feature settings in meta
        /// </summary>
        private ICollection<UserContextTabManifest> GetUserContextTabManifests()
        {

            // The read's success flag is ignored; on failure the out value is false, so the module
            // selector is shown unless the flag is explicitly true.
            _configurationReader.TryGetBool("Common.Features.FlowHtml_HideModuleSelector", out var hideModuleSelector);
            var manifests = new List<UserContextTabManifest>();
            if (!hideModuleSelector)
            {
                manifests.Add(new UserContextTabManifest()
                {
                    Id = "FlowHtml.ModuleSelector",
                    Name = "FlowHtml.Translations.Modules",
                    Namespace = "default",
                    Order = 1,
                    ReuseInstance = true,
                    ViewUrl = "text!flow/viewModels/ModuleSelector.html",
                    ViewModelId = "flow/viewModels/ModuleSelectorViewModel",
                    Icon = "lc-icon-App-window",
                    UseFormValidation = false
                });
            }

            // Same pattern, opposite default: the language selector is hidden unless the flag is
            // read as true.
            _configurationReader.TryGetBool("Common.Features.FlowHtml_ShowLanguageSelector", out var useLanguageSelector);

            if (useLanguageSelector)
            {
                manifests.Add(new UserContextTabManifest()
                {
                    Id = "FlowHtml.LanguageSelector",
                    Name = "FlowHtml.Translations.Language",
                    Namespace = "default",
                    Order = 5,
                    ReuseInstance = true,
                    ViewUrl = "text!flow/viewModels/LanguageSelector.html",
                    ViewModelId = "flow/viewModels/LanguageSelectorViewModel",
                    Icon = "lc-icon-Globe",
                    UseFormValidation = false
                });
            }

            // May be empty when both flags suppress their tabs.
            return manifests;
        }

        /// <summary>
        /// Equivalent to success &amp;&amp; value, so a missing or unreadable flag means no product
        /// selector.
        /// </summary>
        private bool HasFeatureProductSelector()
        {
            var hasFeatureProductSelectorFetchSuccessful = _configurationReader.TryGetBool("Common.Features.FlowHtml_ProductSelector", out var hasFeatureProductSelector);
            return hasFeatureProductSelectorFetchSuccessful ? hasFeatureProductSelector : false;
        }

        /// <summary>
        /// Builds the key from the module name, e.g. FlowLog gives
        /// FlowHtml.WebModules.FlowLog.LogLevel, and returns -1 when that integer cannot be read.
        /// </summary>
        public int GetClientLogLevelFromMeta(string moduleKeyName)
        {
            var metaKeyForLog = "FlowHtml.WebModules." + moduleKeyName + ".LogLevel";
            if (!_configurationReader.TryGetInt(metaKeyForLog, out var logLevelValue))
            {
                logLevelValue = -1;
            }

            return logLevelValue;
        }

        [HttpPost]
        public async Task<ActionResult> SelectTheme(ThemeSelectModel model)
        {
            // The theme id is passed on as posted; no check against ListThemes happens here.
            await _themeManager.SelectThemeAsync(model.Id);

            return NoContent();
        }

        [HttpGet]
        public string WhoAmI()
        {
            // Returns the caller's user id from the claims as a plain string.
            return User.GetUserId();
        }

        #endregion
    }
}
