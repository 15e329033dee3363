using System;
using TORBEBEX.Core.DAL;
using TORBEBEX.OptionsModule.Services;
using TORBEBEX.Tests.Core;
using Xunit;

namespace TORBEBEX.Tests.Options
{
    /// <summary>
    /// The scanning options as the options screen loads and saves them: through OptionService.
    /// </summary>
    [Collection("Core")]
    public class OptionServiceTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own empty store, which is disposed with the test.
        /// </summary>
        private readonly EmptyStore _store = new EmptyStore();

        public void Dispose() => _store.Dispose();

        [Fact]
        public void NothingStored_GivesTheDefaults()
        {
            var item = new OptionService().GetOptionItem();

            Assert.True(item.IsEnableScanLoggin);
            Assert.Equal(8, item.ComputerThreads);
            Assert.Equal(8, item.IpThreads);
            Assert.Equal(string.Empty, item.ApplicationPath);
            Assert.False(item.IsUseNMapApplicationWithoutInstaller);
            Assert.Null(item.AuthorName);
            // Reading the defaults writes nothing: the store still has no options row.
            Assert.Empty(DataAccess.ApplicationOptions.ReadAll());
        }

        [Fact]
        public void SavedOptions_AreReadBackAfterARestart_AndEachSaveRewritesTheOneRow()
        {
            var service = new OptionService();
            var item = service.GetOptionItem();
            item.IsEnableScanLoggin = false;
            item.ComputerThreads = 3;
            item.IpThreads = 5;
            item.ApplicationPath = "/usr/bin/nmap";
            item.IsUseNMapApplicationWithoutInstaller = true;
            item.AuthorName = "Auditor";

            Assert.True(service.SaveOptionItem(item));
            // Reopening the store means the second service reads the saved row rather than
            // anything held in memory.
            _store.Reopen();
            var read = new OptionService().GetOptionItem();

            Assert.False(read.IsEnableScanLoggin);
            Assert.Equal(3, read.ComputerThreads);
            Assert.Equal(5, read.IpThreads);
            Assert.Equal("/usr/bin/nmap", read.ApplicationPath);
            Assert.True(read.IsUseNMapApplicationWithoutInstaller);
            Assert.Equal("Auditor", read.AuthorName);

            // As the view model does on the next change: the whole record again, into the first row.
            read.IpThreads = 2;
            // A new service instance, so the save has to find the existing row rather than a
            // reference kept from the first save.
            Assert.True(new OptionService().SaveOptionItem(read));
            _store.Reopen();
            // Single: the second save rewrote the first row instead of adding another.
            var row = Assert.Single(DataAccess.ApplicationOptions.ReadAll());
            Assert.Equal(2, row.IpThreads);
            Assert.Equal(3, row.ComputerThreads);
            Assert.Equal("Auditor", row.AuthorName);
        }
    }
}
