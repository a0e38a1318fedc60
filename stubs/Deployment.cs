// Stand-in for the LORVIVIO deployment client and models, which can't be had. The deployment
// service is replaced by an XML file at the server's WebHost (a file URI), read anew on each call.
using LORVIVIO.Base.Configuration;
using LORVIVIO.Base.Configuration.Services;
using LORVIVIO.Model.Deployment;
using LORVIVIO.Model.Deployment.Game;
using LORVIVIO.Model.Deployment.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace LORVIVIO.Deployment.Consumers
{
    public class DeploymentVersionConsumer
    {
        private IServiceHostConfig _host;

        public DeploymentVersionConsumer(IServiceHostConfig host)
        {
            _host = host;
        }

        public List<GameBuildVersion> GetAllGameVersions()
        {
            return Load<GameBuildVersion>("GameBuildVersion", xmlElem => true);
        }

        public List<GameBuildTracking> GetAllGameTrackingForAllMachines()
        {
            return Load<GameBuildTracking>("GameBuildTracking", xmlElem => true);
        }

        /// <summary>
        /// The machine's records in the file's order.
        /// </summary>
        public List<GameBuildTracking> GetAllGameTrackingForMachine(String machine)
        {
            return Load<GameBuildTracking>("GameBuildTracking", xmlElem => xmlElem.Element("Machine").Value == machine);
        }

        public List<ToolsVersion> GetAllToolsVersions()
        {
            return Load<ToolsVersion>("ToolsVersion", xmlElem => true);
        }

        /// <summary>
        /// The newest of the versions marked deployed, or null.
        /// </summary>
        public GameBuildVersion GetLatestDeployedGameVersion()
        {
            return Load<GameBuildVersion>("GameBuildVersion", IsDeployed).OrderByDescending(x => x.Timestamp).FirstOrDefault();
        }

        /// <summary>
        /// The oldest of the versions not marked deployed, or null.
        /// </summary>
        public GameBuildVersion GetFirstUndeployedGameVersion()
        {
            return Load<GameBuildVersion>("GameBuildVersion", xmlElem => !IsDeployed(xmlElem)).OrderBy(x => x.Timestamp).FirstOrDefault();
        }

        private static bool IsDeployed(XElement xmlElem)
        {
            return (bool?)xmlElem.Element("Deployed") == true;
        }

        private List<T> Load<T>(String elementName, Func<XElement, bool> filter) where T : VersionRecord, new()
        {
            XDocument doc = LorvivioConfig.LoadDocument(_host.WebHost.LocalPath);
            return doc.Root.Elements(elementName).Where(filter).Select(VersionRecord.Load<T>).ToList();
        }
    } // DeploymentVersionConsumer
}

namespace LORVIVIO.Model.Deployment
{
    /// <summary>
    /// The plain data that game versions, tracking records and tools versions share.
    /// </summary>
    public class VersionRecord
    {
        public int MajorVersion { get; private set; }
        public int MinorVersion { get; private set; }
        public DateTime Timestamp { get; private set; }

        public static T Load<T>(XElement xmlElem) where T : VersionRecord, new()
        {
            return new T()
            {
                MajorVersion = (int)xmlElem.Element("MajorVersion"),
                MinorVersion = (int)xmlElem.Element("MinorVersion"),
                Timestamp = (DateTime)xmlElem.Element("Timestamp")
            };
        }
    } // VersionRecord
}

namespace LORVIVIO.Model.Deployment.Game
{
    public class GameBuildVersion : VersionRecord
    {
    }

    public class GameBuildTracking : VersionRecord
    {
    }
}

namespace LORVIVIO.Model.Deployment.Tools
{
    public class ToolsVersion : VersionRecord
    {
    }
}

namespace LORVIVIO.Pipeline.Automation.Common.Jobs
{
    /// <summary>
    /// Stand-in for an automation job; the portal only holds it.
    /// </summary>
    public class Job
    {
    }
}
