using LORVIVIO.Base.Configuration;
using LORVIVIO.Base.Configuration.Automation;
using LORVIVIO.Base.Configuration.Portal;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;

namespace ToolsPortal.Classes
{
    /// <summary>
    /// The portal's projects and their LORVIVIO configs. Relative paths resolve against the app's
    /// base folder, as "~/" does in a web app.
    /// </summary>
    public static class WebUtils
    {
        /// <summary>
        /// The portal's global LORVIVIO config, read anew on each get.
        /// </summary>
        public static LorvivioConfig Config
        {
            get
            {
                return LorvivioConfig.Global;
            }
        }

        public static string MapPath(string path)
        {
            return Path.Combine(AppContext.BaseDirectory, path);
        }

        /// <summary>
        /// The projects in the file that the ProjectsFile app setting names.
        /// </summary>
        public static IEnumerable<PseudoProjectConfig> GetProjects()
        {
            return PseudoProjectConfig.Load(MapPath(ConfigurationManager.AppSettings["ProjectsFile"]));
        }

        public static IEnumerable<IAutomationServiceConfig> GetProjectAutomationServices(PseudoProjectConfig project)
        {
            return GetProjectConfig(project).AutomationServices;
        }

        public static IPortalConfig GetProjectPortalConfig(PseudoProjectConfig project)
        {
            return GetProjectConfig(project).Portal;
        }

        /// <summary>
        /// The project's own LORVIVIO config, or the global one when project is null.
        /// </summary>
        private static LorvivioConfig GetProjectConfig(PseudoProjectConfig project)
        {
            return (project == null) ? Config : LorvivioConfig.Load(MapPath(project.ConfigFile));
        }
    } // WebUtils
} // ToolsPortal.Classes
