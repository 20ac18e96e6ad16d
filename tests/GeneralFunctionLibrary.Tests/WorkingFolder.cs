using System;
using System.IO;
using Xunit;

namespace GeneralFunctionLibrary.Tests
{
    /// <summary>
    /// The config store and the launcher's files live under the working directory, so the tests
    /// that use them run one at a time in a folder of their own.
    /// </summary>
    public sealed class WorkingFolder
    {
        public WorkingFolder()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestWorkingFolder");
            Directory.CreateDirectory(folder);
            Environment.CurrentDirectory = folder;
        }
    }

    [CollectionDefinition("WorkingFolder")]
    public sealed class WorkingFolderCollection : ICollectionFixture<WorkingFolder>
    {
    }
}
