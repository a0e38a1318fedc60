/*
 * Prints, for each of the portal's models, the values a page would show, so the models can be run
 * from the command line. It starts with the project-less header, then one model per project, then
 * the stats servers. The deployment, automation and ulog parts all use the first listed project.
 * args[0] is the machine whose installed build is looked up, and args[1] is a version in URI form
 * such as "12_4". The optional args[2] is a ulog XML file.
 */
using LORVIVIO.Base.Configuration.Automation;
using LORVIVIO.Pipeline.Automation.Common.Jobs;
using System;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using ToolsPortal.Classes;
using ToolsPortal.ViewModels;

namespace ToolsPortal.Example
{
    /// <summary>
    /// Does a caller's part for each job of the portal's models:
    /// dotnet run --project example -- clientMachine versionInURIForm [ulogFile]
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // With no project selected, the tests expect the plain title "Tools Portal" and the
            // global config's services.
            var header = new BaseViewModel();
            Console.WriteLine("Header: " + header.Title + ", icon " + header.IconPath + ", logo " + header.LogoPath);
            foreach (var project in header.AvailableProjects)
            {
                // Selecting a project adds its short name to the title, for example "Tools Portal
                // - SKY". The services then come from that project's own config file.
                var model = new BaseViewModel(project);
                Console.WriteLine("Project " + project.Name + ": " + model.Title);
                foreach (var service in model.AutomationServices)
                {
                    Console.WriteLine("  automation service " + service.Name + " at " + service.WebHost);
                }
                Console.WriteLine("  portal " + model.ProjectPortalConfig.Name + " at " + model.ProjectPortalConfig.WebHost);
            }
            foreach (var server in PseudoStatsServerConfig.Load(WebUtils.MapPath("App_Data/StatsServers.xml")))
            {
                Console.WriteLine("Stats server " + server.Name + " at " + server.WebHost);
            }

            // First() throws InvalidOperationException when the projects file lists no projects.
            var firstProject = header.AvailableProjects.First();
            var wrapper = new DeploymentWrapper(firstProject);
            // The third argument names the client machine. The tests expect that machine's last
            // tracking record as the local build, or "-" when it has none.
            var overview = new DeploymentViewModel(firstProject, wrapper, args[0]);
            Console.WriteLine("Deployment service up: " + overview.ServiceIsUp + ", current " + overview.CurrentGameBuildVersionString
                + ", next " + overview.NextGameBuildVersionString + ", installed on " + args[0] + ": " + overview.LocalBuildVersionString);
            // When the service is down, the tests expect the three version lists to be null, so
            // the loops must stay inside this check.
            if (overview.ServiceIsUp)
            {
                foreach (var gameBuildVersion in overview.AllGameBuildVersions)
                {
                    Console.WriteLine("  game version " + wrapper.GetGameBuildVersionViewString(gameBuildVersion) + " (URI " + wrapper.GetGameBuildVersionURIString(gameBuildVersion) + ")");
                }
                foreach (var tracking in overview.AllGameBuildMachineTracking)
                {
                    Console.WriteLine("  tracking record " + wrapper.GetGameBuildTrackingString(tracking));
                }
                foreach (var toolsVersion in overview.AllToolsVersions)
                {
                    Console.WriteLine("  tools version " + wrapper.GetToolsVersionViewString(toolsVersion) + " (URI " + wrapper.GetToolsVersionURIString(toolsVersion) + ")");
                }
                // "12_4" splits into ("12", "4"). A string with no underscore, such as "12", gives
                // ("12", "").
                var split = wrapper.GetSplitVersionsFromString(args[1]);
                // The match is made on strings, so "12_4" finds the version with major 12 and
                // minor 4. A failed split finds nothing and prints "no such version".
                var version = overview.AllGameBuildVersions.FirstOrDefault(x => x.MajorVersion.ToString() == split.Item1 && x.MinorVersion.ToString() == split.Item2);
                Console.WriteLine("Version page " + args[1] + " (major " + split.Item1 + ", minor " + split.Item2 + "): " + (version == null ? "no such version"
                    : wrapper.GetGameBuildVersionViewString(new DeploymentViewModel(firstProject, version).SelectedGameBuildVersion)));
            }

            var automationService = new BaseViewModel(firstProject).AutomationServices.First();
            var automation = new AutomationViewModel(firstProject, new AutomationServiceViewConfig(automationService, "Nightly"));
            Console.WriteLine("Automation page " + automation.Title + ": " + automation.SelectedView.Service.Name + ", view " + automation.SelectedView.Name);

            if (args.Length > 2)
            {
                // The build monitor flag is true when a file of the same name with the extension
                // ".buildmonitor" exists. For example, "run.ulog" is checked as
                // "run.buildmonitor".
                var ulog = new UlogViewModel(automationService.WebHost, new Job(), false, XDocument.Load(args[2]),
                    File.Exists(Path.ChangeExtension(args[2], ".buildmonitor")));
                Console.WriteLine("Ulog page " + ulog.Title + ": server " + ulog.ServerHost + ", job " + ulog.Job + ", errors only " + ulog.ErrorsOnly
                    + ", root " + ulog.UlogXDocument.Root.Name + ", build monitor file " + ulog.HasBuildMonitorFile);
            }

            foreach (var property in typeof(LoginViewModel).GetProperties())
            {
                // The tests expect the labels "Username: ", "Password: " and "Remember Me" in this
                // order.
                Console.WriteLine("Login label: " + property.GetCustomAttribute<DisplayAttribute>().Name);
            }
        }
    } // Program
} // ToolsPortal.Example
