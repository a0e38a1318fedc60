/*
 * Defines the models handed to the portal's views. BaseViewModel carries the selected project and
 * exposes title, icon, logo, project list, automation services and portal config, each recomputed
 * from app settings or WebUtils on every read. The derived models add page data:
 * DeploymentViewModel copies lists and formatted version strings out of a DeploymentWrapper, while
 * others hold a selected version, an automation view or a log document. LoginViewModel stands
 * alone and only carries form fields with display labels.
 */
using LORVIVIO.Base.Configuration;
using LORVIVIO.Base.Configuration.Automation;
using LORVIVIO.Base.Configuration.Portal;
using LORVIVIO.Model.Deployment.Game;
using LORVIVIO.Model.Deployment.Tools;
using LORVIVIO.Pipeline.Automation.Common.Jobs;
using System.Collections.Generic;
using System.Configuration;
using System.Xml.Linq;
using ToolsPortal.Classes;

namespace ToolsPortal.ViewModels
{
    public class BaseViewModel
    {
        public PseudoProjectConfig SelectedProject { get; set; }

        /// <summary>
        /// With settings "Portal" and " - " and a project whose ShortName is "X", this yields
        /// "Portal - X"; with no project it is just the app title.
        /// </summary>
        public string Title
        {
            get
            {
                string title = ConfigurationManager.AppSettings["AppTitle"];
                if (SelectedProject != null)
                {
                    title += ConfigurationManager.AppSettings["AppTitleSeparator"] + SelectedProject.ShortName;
                }
                return title;
            }
        }

        public string IconPath 
        { 
            get
            {
                return ConfigurationManager.AppSettings["AppIconPath"]; 
            } 
        }

        public string LogoPath
        {
            get
            {
                return ConfigurationManager.AppSettings["AppLogoPath"];
            }
        }

        /// <summary>
        /// Nothing is cached, so each access to these properties calls WebUtils again.
        /// </summary>
        public IEnumerable<PseudoProjectConfig> AvailableProjects
        {
            get
            {
                return WebUtils.GetProjects();
            }
        }

        public IEnumerable<IAutomationServiceConfig> AutomationServices
        {
            get
            {
                return WebUtils.GetProjectAutomationServices(SelectedProject);
            }
        }

        public IPortalConfig ProjectPortalConfig
        {
            get
            {
                return WebUtils.GetProjectPortalConfig(SelectedProject);
            }
        }

        public BaseViewModel() : base() { }
        public BaseViewModel(PseudoProjectConfig ProjectConfig) : base()
        {
            SelectedProject = ProjectConfig;
        }
    }

    public class AutomationViewModel : BaseViewModel
    {
        public IAutomationServiceViewConfig SelectedView { get; private set; }

        public AutomationViewModel(PseudoProjectConfig projectConfig, IAutomationServiceViewConfig automationServiceView)
            : base(projectConfig)
        {
            SelectedView = automationServiceView;
        }
    }

    public class DeploymentViewModel : BaseViewModel
    {
        public IEnumerable<GameBuildVersion> AllGameBuildVersions { get; private set; }
        public IEnumerable<GameBuildTracking> AllGameBuildMachineTracking { get; private set; }
        public IEnumerable<ToolsVersion> AllToolsVersions { get; private set; }
        public GameBuildVersion SelectedGameBuildVersion { get; set; }
        public ToolsVersion SelectedToolsVersion { get; set; }

        public string CurrentGameBuildVersionString { get; private set; }
        public string NextGameBuildVersionString { get; private set; }
        public string LocalBuildVersionString { get; private set; }

        public bool ServiceIsUp { get; private set; }

        public DeploymentViewModel() { }

        /// <summary>
        /// Chains to the two-argument constructor first, so the lists and current/next strings are
        /// set before the extra service call for the client machine's local build.
        /// </summary>
        public DeploymentViewModel(PseudoProjectConfig projectConfig, DeploymentWrapper deploymentWrapper, string clientMachine)
            : this(projectConfig, deploymentWrapper)
        {
            LocalBuildVersionString = deploymentWrapper.GetGameBuildTrackingString(deploymentWrapper.GetLocalGameBuildTracking(clientMachine));
        }

        /// <summary>
        /// When the wrapper's service was down, the lists are null and both version strings contain
        /// only the view separator.
        /// </summary>
        public DeploymentViewModel(PseudoProjectConfig projectConfig, DeploymentWrapper deploymentWrapper) : base(projectConfig)
        {
            ServiceIsUp = deploymentWrapper.ServiceIsUp;
            AllGameBuildVersions = deploymentWrapper.AllGameBuildVersions;
            AllGameBuildMachineTracking = deploymentWrapper.AllGameBuildMachineTracking;
            AllToolsVersions = deploymentWrapper.AllToolsVersions;

            CurrentGameBuildVersionString = deploymentWrapper.GetGameBuildVersionViewString(deploymentWrapper.CurrentGameBuildVersion);
            NextGameBuildVersionString = deploymentWrapper.GetGameBuildVersionViewString(deploymentWrapper.NextGameBuildVersion);
        }

        /// <summary>
        /// Used when a single game build is selected; lists, strings and ServiceIsUp keep their
        /// defaults (null and false).
        /// </summary>
        public DeploymentViewModel(PseudoProjectConfig projectConfig, GameBuildVersion gameBuildVersion) : base(projectConfig)
        {
            SelectedGameBuildVersion = gameBuildVersion;
        }

        /// <summary>
        /// Same as above for a selected tools version.
        /// </summary>
        public DeploymentViewModel(PseudoProjectConfig projectConfig, ToolsVersion toolsVersion) : base(projectConfig)
        {
            SelectedToolsVersion = toolsVersion;
        }
    }

    public class UlogViewModel : BaseViewModel
    {
        public System.Uri ServerHost { get; private set; }
        public Job Job { get; private set; }
        public bool ErrorsOnly { get; private set; }
        public XDocument UlogXDocument { get; private set; }
        public bool HasBuildMonitorFile { get; private set; }

        public UlogViewModel() { }
        /// <summary>
        /// Does not pass a project to the base, so SelectedProject is null and Title is only the
        /// app title.
        /// </summary>
        public UlogViewModel(System.Uri serverHost, Job job, bool errorsOnly, XDocument ulogXDocument, bool hasBuildMonitorFile)
        {
            ServerHost = serverHost;
            Job = job;
            ErrorsOnly = errorsOnly;
            UlogXDocument = ulogXDocument;
            HasBuildMonitorFile = hasBuildMonitorFile;
        }
    }

    /// <summary>
    /// Not derived from BaseViewModel, so it has no title or project data; the Display names supply
    /// the form labels.
    /// </summary>
    public class LoginViewModel
    {
        [System.ComponentModel.DataAnnotations.Display(Name = "Username: ")]
        public string UserName { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Password: ")]
        public string Password { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Remember Me")]
        public bool RememberMe { get; set; }
    }
}
