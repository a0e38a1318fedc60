/*
 * Wraps a deployment service client to load game build versions, per-machine build tracking and
 * tools versions once at construction, and formats those versions as strings for pages and URIs.
 * The constructor picks the server from the default branch's deployment config and the
 * "CurrentDeploymentServer" app setting, then fetches every list and the current and next game
 * versions in one guarded block. ServiceIsUp reports whether that whole block finished. The
 * formatting methods join major and minor parts with a separator read from app settings on each
 * call, and GetSplitVersionsFromString reverses the URI form.
 */
using LORVIVIO.Base.Configuration.Services;
using LORVIVIO.Deployment.Common.Config;
using LORVIVIO.Deployment.Consumers;
using LORVIVIO.Model.Deployment.Game;
using LORVIVIO.Model.Deployment.Tools;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;

namespace ToolsPortal.Classes
{
    public class DeploymentWrapper
    {
        /// <summary>
        /// Built from the project's default branch; only used to look up the server host below.
        /// </summary>
        private IDeploymentConfig _deploymentConfig;

        public DeploymentVersionConsumer DeploymentConsumer { get; private set; }
        public IEnumerable<GameBuildVersion> AllGameBuildVersions { get; private set; }
        public IEnumerable<GameBuildTracking> AllGameBuildMachineTracking { get; private set; }
        public IEnumerable<ToolsVersion> AllToolsVersions { get; private set; }
        public GameBuildVersion CurrentGameBuildVersion { get; set; }
        public GameBuildVersion NextGameBuildVersion { get; set; }

        public bool ServiceIsUp { get; private set; }

        public DeploymentWrapper(PseudoProjectConfig projectConfig)
        {
            var branch = WebUtils.Config.Project.DefaultBranch;
            _deploymentConfig = new DeploymentConfig(branch);

            // The app setting names the server entry; the client below is bound to that host for
            // the wrapper's whole lifetime.
            IServiceHostConfig host = _deploymentConfig.Servers[ConfigurationManager.AppSettings["CurrentDeploymentServer"]];
            DeploymentConsumer = new DeploymentVersionConsumer(host);

            // If any call throws, ServiceIsUp stays false and every property not yet assigned
            // stays null; e.g. a failure in GetAllToolsVersions leaves the game lists set but
            // AllToolsVersions, CurrentGameBuildVersion and NextGameBuildVersion null.
            try
            {
                // OrderByDescending is deferred, so the newest-first sort runs each time a caller
                // enumerates the list, not here.
                AllGameBuildVersions = DeploymentConsumer.GetAllGameVersions().OrderByDescending(x => x.Timestamp);
                AllGameBuildMachineTracking = DeploymentConsumer.GetAllGameTrackingForAllMachines().OrderByDescending(x => x.Timestamp);
                AllToolsVersions = DeploymentConsumer.GetAllToolsVersions().OrderByDescending(x => x.Timestamp);
                CurrentGameBuildVersion = DeploymentConsumer.GetLatestDeployedGameVersion();
                NextGameBuildVersion = DeploymentConsumer.GetFirstUndeployedGameVersion();
                ServiceIsUp = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Queries the service on each call rather than filtering AllGameBuildMachineTracking, and
        /// does not check ServiceIsUp. Returns null when the service returns null or an empty
        /// sequence.
        /// </summary>
        public GameBuildTracking GetLocalGameBuildTracking(string clientMachine)
        {
            GameBuildTracking localGameBuildTracking = null;
            var gameTrackingForClientMachine = DeploymentConsumer.GetAllGameTrackingForMachine(clientMachine);
            if (gameTrackingForClientMachine != null && gameTrackingForClientMachine.Count() > 0)
            {
                // Takes the last item in the order the service returned; no sort is applied here.
                localGameBuildTracking = gameTrackingForClientMachine.Last();                
            }
            return localGameBuildTracking;
        }

        /// <summary>
        /// Splits on the single-character URI separator, which must be exactly one character for
        /// char.Parse to succeed. With a separator of '-', "3-14" gives ("3","14"), "3" gives
        /// ("3",""), and "3-14-2" gives ("3","14"), dropping the rest. A null versionString throws.
        /// </summary>
        public Tuple<string, string> GetSplitVersionsFromString(string versionString)
        {
            string[] splitString = versionString.Split(char.Parse(ConfigurationManager.AppSettings["DeploymentVersionURISeparator"]));
            string majorVersion = splitString[0];
            string minorVersion = (splitString.Length > 1) ? splitString[1] : "";
            return new Tuple<string, string>(majorVersion, minorVersion);
        }

        /// <summary>
        /// Returns major, view separator, minor; for null input only the separator, so an absent
        /// version still renders as a placeholder.
        /// </summary>
        public string GetGameBuildVersionViewString(GameBuildVersion gameBuildVersion)
        {
            StringBuilder builder = new StringBuilder();
            if (gameBuildVersion != null)
            {
                builder.Append(gameBuildVersion.MajorVersion);
                builder.Append(ConfigurationManager.AppSettings["DeploymentVersionViewSeparator"]);
                builder.Append(gameBuildVersion.MinorVersion);
            }
            else
            {
                builder.Append(ConfigurationManager.AppSettings["DeploymentVersionViewSeparator"]);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Produces the form that GetSplitVersionsFromString parses back; a null version yields the
        /// separator alone, which splits to ("","").
        /// </summary>
        public string GetGameBuildVersionURIString(GameBuildVersion gameBuildVersion)
        {
            StringBuilder builder = new StringBuilder();
            if (gameBuildVersion != null)
            {
                builder.Append(gameBuildVersion.MajorVersion);
                builder.Append(ConfigurationManager.AppSettings["DeploymentVersionURISeparator"]);
                builder.Append(gameBuildVersion.MinorVersion);
            }
            else
            {
                builder.Append(ConfigurationManager.AppSettings["DeploymentVersionURISeparator"]);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Same layout as the view string but read from a tracking record, as used for a client
        /// machine's local build.
        /// </summary>
        public string GetGameBuildTrackingString(GameBuildTracking gameBuildTracking)
        {
            StringBuilder builder = new StringBuilder();
            if (gameBuildTracking != null)
            {
                builder.Append(gameBuildTracking.MajorVersion);
                builder.Append(ConfigurationManager.AppSettings["DeploymentVersionViewSeparator"]);
                builder.Append(gameBuildTracking.MinorVersion);
            }
            else
            {
                builder.Append(ConfigurationManager.AppSettings["DeploymentVersionViewSeparator"]);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Formats a tools version for display with the view separator; null gives the separator
        /// only.
        /// </summary>
        public string GetToolsVersionViewString(ToolsVersion toolsVersion)
        {
            StringBuilder builder = new StringBuilder();
            if (toolsVersion != null)
            {
                builder.Append(toolsVersion.MajorVersion);
                builder.Append(ConfigurationManager.AppSettings["DeploymentVersionViewSeparator"]);
                builder.Append(toolsVersion.MinorVersion);
            }
            else
            {
                builder.Append(ConfigurationManager.AppSettings["DeploymentVersionViewSeparator"]);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Builds the URI form of a tools version so it can round-trip through
        /// GetSplitVersionsFromString.
        /// </summary>
        public string GetToolsVersionURIString(ToolsVersion toolsVersion)
        {
            StringBuilder builder = new StringBuilder();
            if (toolsVersion != null)
            {
                builder.Append(toolsVersion.MajorVersion);
                builder.Append(ConfigurationManager.AppSettings["DeploymentVersionURISeparator"]);
                builder.Append(toolsVersion.MinorVersion);
            }
            else
            {
                builder.Append(ConfigurationManager.AppSettings["DeploymentVersionURISeparator"]);
            }
            return builder.ToString();
        }
    }
}
