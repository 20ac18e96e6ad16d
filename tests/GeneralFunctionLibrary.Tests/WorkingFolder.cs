using System;
using System.IO;
using CALRIRIX.GeneralFunctionLibrary.ComponentDatabase;
using Xunit;

namespace GeneralFunctionLibrary.Tests
{
    /// <summary>
    /// The config store and the launcher's files live under the working directory, so the tests
    /// that use them run one at a time in a folder of their own. The launcher config names plug-ins
    /// of this assembly; the registry reads it once, here, as the launcher does at start.
    /// </summary>
    public sealed class WorkingFolder
    {
        public WorkingFolder()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestWorkingFolder");
            Directory.CreateDirectory(folder);
            Environment.CurrentDirectory = folder;
            File.WriteAllText(LauncherTests.LauncherConfigFile, LauncherConfig);
            Assert.NotNull(ComponentEntryDB.Instance);
        }

        private static string Component(string id, string type, string maxInstances, string optional = "")
        {
            return "<Component><ID>" + id + "</ID><TYPE>" + type + "</TYPE><ASSEMBLY>" + typeof(WorkingFolder).Assembly.Location
                + "</ASSEMBLY><PARAMETERS>" + id + " parameters</PARAMETERS><MAXIMUMINSTANCES>" + maxInstances + "</MAXIMUMINSTANCES>"
                + optional + "</Component>";
        }

        private static readonly string LauncherConfig = "<DotNetLauncher><ComponentDB><Components>"
            + Component("FULL", typeof(TestPlugin).FullName, "", "<CONFIGTABTYPE>Tests.ConfigTab</CONFIGTABTYPE>"
                + "<PASS_PARAMS_TO_EXISTING>TRUE</PASS_PARAMS_TO_EXISTING><HAS_INSTRUMENT_AS_PARAMETERS>true</HAS_INSTRUMENT_AS_PARAMETERS>"
                + "<IS_SINGLETON>true</IS_SINGLETON>")
            + Component("TWO", typeof(TestPlugin).FullName, "2")
            + Component("NONE", typeof(TestPlugin).FullName, "0")
            + Component("BROWSER", "CALRIRIX.IECtrl.IEForm", "")
            + "</Components></ComponentDB></DotNetLauncher>";
    }

    [CollectionDefinition("WorkingFolder")]
    public sealed class WorkingFolderCollection : ICollectionFixture<WorkingFolder>
    {
    }
}
