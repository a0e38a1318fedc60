/*
 * Checks the deployment wrapper and view model against the app's configured deployment data, with
 * no project selected. WithSetting rewrites the CurrentDeploymentServer setting in the app's
 * config file to point the models at another server, and always writes the old value back
 * afterwards. The expected values (counts, "12-2", "12_4" and so on) depend on the data files
 * shipped with the app.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using ToolsPortal.Classes;
using ToolsPortal.ViewModels;
using Xunit;

// Tests change app settings, so they don't run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ToolsPortal.Tests
{
    public class DeploymentTests
    {
        /// <summary>
        /// Runs action with one app setting changed, then puts it back.
        /// </summary>
        private static void WithSetting(string key, string value, Action action)
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            string old = config.AppSettings.Settings[key].Value;
            try
            {
                config.AppSettings.Settings[key].Value = value;
                // Save writes the value into the config file on disk. RefreshSection makes the
                // next read of AppSettings see the new value instead of a cached one.
                config.Save();
                ConfigurationManager.RefreshSection("appSettings");
                action();
            }
            finally
            {
                // Restoring in finally puts the setting back even when an assertion inside the
                // action fails.
                config.AppSettings.Settings[key].Value = old;
                config.Save();
                ConfigurationManager.RefreshSection("appSettings");
            }
        }

        private static void AssertNewestFirst(IEnumerable<DateTime> timestamps, int count)
        {
            var list = timestamps.ToList();
            Assert.Equal(count, list.Count);
            // Checks that the list equals its own descending sort. Equal timestamps pass in any
            // order.
            Assert.Equal(list.OrderByDescending(x => x), list);
        }

        [Fact]
        public void OverviewListsNewestFirstWithCurrentAndNextVersion()
        {
            var wrapper = new DeploymentWrapper(null);
            var model = new DeploymentViewModel(null, wrapper);

            Assert.True(model.ServiceIsUp);
            AssertNewestFirst(model.AllGameBuildVersions.Select(x => x.Timestamp), 4);
            AssertNewestFirst(model.AllGameBuildMachineTracking.Select(x => x.Timestamp), 3);
            AssertNewestFirst(model.AllToolsVersions.Select(x => x.Timestamp), 2);
            // View strings join major and minor with a dash: the current version is the newest
            // deployed one, and the next is the oldest undeployed one.
            Assert.Equal("12-2", model.CurrentGameBuildVersionString);
            Assert.Equal("12-3", model.NextGameBuildVersionString);
        }

        [Fact]
        public void UnreadableServiceIsDownAndUnknownServerThrows()
        {
            // The Staging server's data can't be read. The model is expected to report the service
            // down, with null lists and "-" for both versions, rather than throw.
            WithSetting("CurrentDeploymentServer", "Staging", () =>
            {
                var model = new DeploymentViewModel(null, new DeploymentWrapper(null));

                Assert.False(model.ServiceIsUp);
                Assert.Null(model.AllGameBuildVersions);
                Assert.Null(model.AllGameBuildMachineTracking);
                Assert.Null(model.AllToolsVersions);
                Assert.Equal("-", model.CurrentGameBuildVersionString);
                Assert.Equal("-", model.NextGameBuildVersionString);
            });
            // A server name that isn't configured for the branch makes the wrapper's constructor
            // throw.
            WithSetting("CurrentDeploymentServer", "Nowhere", () =>
                Assert.Throws<KeyNotFoundException>(() => new DeploymentWrapper(null)));
        }

        [Fact]
        public void LocalBuildIsLastRecordOfMachine()
        {
            var wrapper = new DeploymentWrapper(null);

            Assert.Equal("12-2", new DeploymentViewModel(null, wrapper, "BUILD-PC1").LocalBuildVersionString);
            Assert.Equal("-", new DeploymentViewModel(null, wrapper, "UNKNOWN-PC").LocalBuildVersionString);
        }

        [Fact]
        public void URIStringSplitsBackIntoMajorAndMinor()
        {
            var wrapper = new DeploymentWrapper(null);
            var version = wrapper.AllGameBuildVersions.First();

            // URI strings use an underscore where view strings use a dash, so they survive as one
            // path segment.
            Assert.Equal("12_4", wrapper.GetGameBuildVersionURIString(version));
            Assert.Equal(Tuple.Create("12", "4"), wrapper.GetSplitVersionsFromString(wrapper.GetGameBuildVersionURIString(version)));
            Assert.Equal(Tuple.Create("12", ""), wrapper.GetSplitVersionsFromString("12"));
            // A null version still yields "_", which splits back into two empty parts.
            Assert.Equal("_", wrapper.GetGameBuildVersionURIString(null));
            Assert.Equal("3_1", wrapper.GetToolsVersionURIString(wrapper.AllToolsVersions.First()));
        }
    } // DeploymentTests
} // ToolsPortal.Tests
