/*
 * Checks the portal's simpler models against the files shipped with the app. It covers the stats
 * server list, the title with or without a selected project, where a project's services and portal
 * come from, and the login form's labels.
 */
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Reflection;
using ToolsPortal.Classes;
using ToolsPortal.ViewModels;
using Xunit;

namespace ToolsPortal.Tests
{
    public class ViewModelTests
    {
        [Fact]
        public void StatsServersLoadFromFileAndMalformedHostThrowsWhenEnumerated()
        {
            var servers = PseudoStatsServerConfig.Load(WebUtils.MapPath("App_Data/StatsServers.xml")).ToList();
            Assert.Equal(new[] { "Stats EU", "Stats US" }, servers.Select(x => x.Name));
            Assert.Equal("localhost", servers[0].WebHost.Host);

            // The file is deleted before the result is enumerated. The test therefore expects Load
            // to read the file at once and to parse each host only during enumeration, where "not
            // a uri" throws UriFormatException.
            string filename = Path.GetTempFileName();
            File.WriteAllText(filename, "<Services><Service><Name>Bad</Name><WebHost>not a uri</WebHost></Service></Services>");
            var badServers = PseudoStatsServerConfig.Load(filename);
            File.Delete(filename);
            Assert.Throws<System.UriFormatException>(() => badServers.ToList());
        }

        [Fact]
        public void TitleAddsShortNameOfSelectedProject()
        {
            var project = new BaseViewModel().AvailableProjects.First();

            Assert.Equal("Tools Portal", new BaseViewModel().Title);
            // The suffix is the selected project's short name, which is "SKY" for the first
            // project.
            Assert.Equal("Tools Portal - SKY", new BaseViewModel(project).Title);
        }

        [Fact]
        public void ProjectConfigComesFromSelectedProjectOrGlobalConfig()
        {
            var projects = new BaseViewModel().AvailableProjects.ToList();
            // The second project has its own config file. The project-less model falls back to the
            // global config, so the two must report different services and portals.
            var tidewater = new BaseViewModel(projects[1]);
            var global = new BaseViewModel();

            Assert.Equal(new[] { "Skyforge", "Tidewater" }, projects.Select(x => x.Name));
            Assert.Equal("Tidewater Builds", tidewater.AutomationServices.Single().Name);
            Assert.Equal("Tidewater Portal", tidewater.ProjectPortalConfig.Name);
            Assert.Equal("Global Automation", global.AutomationServices.Single().Name);
            Assert.Equal("Global Portal", global.ProjectPortalConfig.Name);
        }

        [Fact]
        public void LoginFormShowsItsLabels()
        {
            var labels = typeof(LoginViewModel).GetProperties().Select(x => x.GetCustomAttribute<DisplayAttribute>().Name);

            Assert.Equal(new[] { "Username: ", "Password: ", "Remember Me" }, labels);
        }
    } // ViewModelTests
} // ToolsPortal.Tests
