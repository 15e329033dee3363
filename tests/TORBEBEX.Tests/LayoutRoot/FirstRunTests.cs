using System;
using System.IO;
using System.Linq;
using TORBEBEX.Core.BOL.BusinessRules.ApplicationLoader;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.BOL.Loader;
using TORBEBEX.Core.DAL;
using TORBEBEX.Desktop.Common;
using TORBEBEX.LayoutRootModule.ViewModels;
using TORBEBEX.Tests.Core;
using Xunit;

namespace TORBEBEX.Tests.LayoutRoot
{
    [Collection("Core")]
    public class FirstRunTests : IDisposable
    {
        private readonly EmptyStore _store = new EmptyStore();

        public void Dispose()
        {
            // Loader is global. It is cleared so other tests do not read this loader's errors.
            CurrentApplication.Loader = null;
            _store.Dispose();
        }

        [Fact]
        public void FirstRunRows_AreTheLoadersFailedRules_WithTitleDetailAndLink()
        {
            // A file named nmap that is not Nmap, so the Nmap rule fails.
            var notNmap = Path.Combine(_store.Folder, "nmap");
            Directory.CreateDirectory(_store.Folder);
            File.WriteAllText(notNmap, "not nmap");
            DataAccess.ApplicationOptions.Update(new ApplicationOption { IsUseNMapApplicationWithoutInstaller = true, ApplicationPath = notNmap });
            var loader = new ApplicationLoader();
            // IsValid fills Errors. Its result is not needed because the rows are read from
            // Errors.
            loader.IsValid();
            CurrentApplication.Loader = loader;

            // The dialog's view model reads the rows through DialogFirstRunService.
            var row = Assert.Single(new ModalDialogFirstRunUserControlViewModel().BusinessRulesErrors);

            // The Nmap rule is the only one that fails here, so the one row must come from it.
            var rule = Assert.IsType<LoaderNMapRule>(loader.Errors.Single());
            Assert.Equal("Nmap", row.ApplicationTitle);
            Assert.Equal(rule.DetailInformationMessage, row.DetailInformationMessage);
            Assert.Equal("https://nmap.org/download.html", row.DownloadLink);
        }
    }
}
