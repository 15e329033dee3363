using System;
using System.Configuration;
using System.IO;
using TORBEBEX.Core.DAL;
using Xunit;

namespace TORBEBEX.Tests.Core
{
    /// <summary>
    /// The tests that share static state (DataAccess's folder, the credential store file,
    /// CurrentApplication) run one at a time.
    /// </summary>
    [CollectionDefinition("Core", DisableParallelization = true)]
    public class CoreCollection
    {
    }

    /// <summary>
    /// Points DataAccess at a new empty folder and empties the credential store for one test.
    /// </summary>
    public class EmptyStore : IDisposable
    {
        public EmptyStore()
        {
            Folder = Path.Combine(Path.GetTempPath(), "torbebex-tests", Guid.NewGuid().ToString("N"));
            DataAccess.DataFolder = Folder;
            var credentials = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationManager.AppSettings["CredentialStoreFolder"], "credentials.json");
            if (File.Exists(credentials)) File.Delete(credentials);
        }

        public string Folder { get; }

        /// <summary>
        /// What a restart does: the next calls find the store only through the files in the folder.
        /// </summary>
        public void Reopen()
        {
            DataAccess.DataFolder = null;
            DataAccess.DataFolder = string.Copy(Folder);
        }

        public void Dispose()
        {
            DataAccess.DataFolder = null;
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        }
    }
}
