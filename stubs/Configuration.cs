// Stand-in for the LORVIVIO configuration libraries, which can't be had: it reads a LORVIVIO config
// XML file with only the members that ToolsPortal calls.
using LORVIVIO.Base.Configuration.Automation;
using LORVIVIO.Base.Configuration.Portal;
using LORVIVIO.Base.Configuration.Services;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace LORVIVIO.Base.Configuration
{
    /// <summary>
    /// One LORVIVIO config file: the project's default branch, its automation services, its portal
    /// and the deployment servers of each branch, by name.
    /// </summary>
    public class LorvivioConfig
    {
        public ProjectSettings Project { get; private set; }
        public IEnumerable<IAutomationServiceConfig> AutomationServices { get; private set; }
        public IPortalConfig Portal { get; private set; }
        public Dictionary<String, Dictionary<String, IServiceHostConfig>> DeploymentServers { get; private set; }

        /// <summary>
        /// The global config: the file that the LorvivioConfigFile app setting names, read anew on
        /// each get, relative to the app's base folder.
        /// </summary>
        public static LorvivioConfig Global
        {
            get
            {
                return Load(Path.Combine(AppContext.BaseDirectory, ConfigurationManager.AppSettings["LorvivioConfigFile"]));
            }
        }

        /// <summary>
        /// Reads an XML file of the stand-ins with DTDs skipped and no resolver set.
        /// </summary>
        internal static XDocument LoadDocument(String filename)
        {
            XmlReaderSettings settings = new XmlReaderSettings()
            {
                DtdProcessing = DtdProcessing.Ignore,
                XmlResolver = null
            };
            using (XmlReader reader = XmlReader.Create(filename, settings))
            {
                return XDocument.Load(reader);
            }
        }

        public static LorvivioConfig Load(String filename)
        {
            XDocument doc = LoadDocument(filename);
            return new LorvivioConfig()
            {
                Project = ProjectSettings.Load(doc.Root.Element("Project")),
                AutomationServices = doc.Root.Elements("AutomationService").Select(ServiceHostConfig.Load).ToList(),
                Portal = ServiceHostConfig.Load(doc.Root.Element("Portal")),
                DeploymentServers = doc.Root.Elements("Branch").ToDictionary(
                    branchElem => branchElem.Element("Name").Value,
                    branchElem => branchElem.Elements("Server").Select(ServiceHostConfig.Load).ToDictionary(server => server.Name, server => (IServiceHostConfig)server))
            };
        }
    } // LorvivioConfig

    public class ProjectSettings
    {
        public String DefaultBranch { get; private set; }

        public static ProjectSettings Load(XElement xmlElem)
        {
            return new ProjectSettings()
            {
                DefaultBranch = xmlElem.Element("DefaultBranch").Value
            };
        }
    } // ProjectSettings

    /// <summary>
    /// A named service host. A relative WebHost resolves against the app's base folder, which makes
    /// it a file URI.
    /// </summary>
    public class ServiceHostConfig : IAutomationServiceConfig, IPortalConfig
    {
        public String Name { get; private set; }
        public Uri WebHost { get; private set; }

        public static ServiceHostConfig Load(XElement xmlElem)
        {
            return new ServiceHostConfig()
            {
                Name = xmlElem.Element("Name").Value,
                WebHost = new Uri(new Uri(AppContext.BaseDirectory), xmlElem.Element("WebHost").Value)
            };
        }
    } // ServiceHostConfig
} // LORVIVIO.Base.Configuration

namespace LORVIVIO.Base.Configuration.Services
{
    public interface IServiceHostConfig
    {
        String Name { get; }
        Uri WebHost { get; }
    }
}

namespace LORVIVIO.Base.Configuration.Automation
{
    public interface IAutomationServiceConfig : IServiceHostConfig
    {
    }

    public interface IAutomationServiceViewConfig
    {
        IAutomationServiceConfig Service { get; }
        String Name { get; }
    }

    /// <summary>
    /// One view of an automation service, by name.
    /// </summary>
    public class AutomationServiceViewConfig : IAutomationServiceViewConfig
    {
        public IAutomationServiceConfig Service { get; private set; }
        public String Name { get; private set; }

        public AutomationServiceViewConfig(IAutomationServiceConfig service, String name)
        {
            Service = service;
            Name = name;
        }
    } // AutomationServiceViewConfig
}

namespace LORVIVIO.Base.Configuration.Portal
{
    public interface IPortalConfig : IServiceHostConfig
    {
    }
}

namespace LORVIVIO.Deployment.Common.Config
{
    public interface IDeploymentConfig
    {
        Dictionary<String, IServiceHostConfig> Servers { get; }
    }

    /// <summary>
    /// The deployment servers of one branch in the global config; an unknown branch or server name
    /// throws.
    /// </summary>
    public class DeploymentConfig : IDeploymentConfig
    {
        public Dictionary<String, IServiceHostConfig> Servers { get; private set; }

        public DeploymentConfig(String branch)
        {
            Servers = LORVIVIO.Base.Configuration.LorvivioConfig.Global.DeploymentServers[branch];
        }
    } // DeploymentConfig
}
