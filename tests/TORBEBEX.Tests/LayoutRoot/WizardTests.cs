using System;
using System.Linq;
using Microsoft.Practices.Prism.Logging;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.BOL.Logger.Repositories.EnterpriseLibraryRepository;
using TORBEBEX.Core.DAL;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.LayoutRootModule.Services;
using TORBEBEX.LayoutRootModule.ViewModels;
using TORBEBEX.Tests.Core;
using Unity;
using Xunit;

namespace TORBEBEX.Tests.LayoutRoot
{
    /// <summary>
    /// The setup wizard's steps and its Finish (WizardService.WizardSave), without the views.
    /// </summary>
    [Collection("Core")]
    public class WizardTests : IDisposable
    {
        private readonly EmptyStore _store = new EmptyStore();

        public WizardTests()
        {
            // WizardSave logs through the container's Prism logger, as the bootstrapper registers it.
            var container = new UnityContainer();
            container.RegisterInstance<ILoggerFacade>(new ElLoggerFacade());
            CurrentApplication.UnityContainer = container;
        }

        public void Dispose()
        {
            // These are global. Resetting them keeps a skipped credential step or an old wizard
            // from leaking into the next test.
            Sensitive.IsIgnoreStepCredentional = false;
            CurrentApplication.Wizard = null;
            CurrentApplication.UnityContainer = null;
            _store.Dispose();
        }

        private static Wizard FilledWizard() => new Wizard
        {
            StartIpAddress = "10.1.2.1",
            FinishIpAddress = "10.1.2.20",
            Workgroup = "WORKGROUP",
            IsDomainScanEnabled = true,
            UserName = "admin",
            UserPassword = "secret"
        };

        [Fact]
        public void Finish_StoresRangeAndWorkgroupMethods_AndTheGlobalCredentialMappedToBoth()
        {
            var wizard = FilledWizard();

            Assert.True(new WizardService().WizardSave(wizard));

            var methods = DataAccess.ScanningMethods.ReadAll();
            Assert.Equal(2, methods.Count);
            var range = methods.Single(m => m.DiscoveryType == DiscoveryType.IpRange);
            Assert.Equal("10.1.2.1-10.1.2.20", range.Target);
            // WizardSave writes the new methods' Ids back into the wizard.
            Assert.Equal(wizard.IpRangeScanningMethodId, range.Id);
            var workgroup = methods.Single(m => m.DiscoveryType == DiscoveryType.Workgroup);
            Assert.Equal("WORKGROUP", workgroup.Target);
            Assert.Equal(wizard.DomainScanningMethodId, workgroup.Id);
            // The workgroup method is tied to a stored domain row.
            Assert.True(workgroup.DomainId > 0);
            Assert.All(methods, m => Assert.True(m.Enabled));

            var global = CurrentApplication.GetGlobalSensitive();
            Assert.NotNull(global);
            Assert.True(global.IsActive);
            var links = DataAccess.MapScanningMethodSensitives.ReadAll();
            // The global credential is linked to both methods, one link each.
            Assert.Equal(new[] { range.Id, workgroup.Id }, links.Select(l => l.ScanningMethodId).OrderBy(id => id));
            Assert.All(links, l => Assert.Equal(global.Id, l.SensitiveId));

            // The login and password are stored under the global credential's name.
            var stored = Sensitive.GetCredentials("TORBEBEX_Global");
            Assert.Equal("admin", stored.Username);
            Assert.Equal("secret", stored.Password);
        }

        [Fact]
        public void Finish_AfterTheCredentialStepWasIgnored_StoresTheMethodsButNoCredential()
        {
            // What the step's "Ignore this step" check box sets, here after a login was typed.
            Sensitive.IsIgnoreStepCredentional = true;

            Assert.True(new WizardService().WizardSave(FilledWizard()));

            Assert.Equal(2, DataAccess.ScanningMethods.ReadAll().Count);
            Assert.Null(CurrentApplication.GetGlobalSensitive());
            Assert.Null(Sensitive.GetCredentials("TORBEBEX_Global"));
            Assert.Empty(DataAccess.MapScanningMethodSensitives.ReadAll());
        }

        [Fact]
        public void StepA_RefusesAReversedOrMalformedRange_ByDisablingTheButtons()
        {
            bool? buttonsEnabled = null;
            // The subscription outlives the test. It only writes a local of this test, so other
            // tests' events cannot reach the asserts here.
            CurrentApplication.EventSystem.Subscribe<WizardDisableNextButtonEvent>(e => buttonsEnabled = e.IsEnabled);
            var stepA = new WizardStepAUserControlViewModel();
            // Step A uses the shared CurrentApplication.Wizard.
            Assert.Same(stepA.Wizard, CurrentApplication.Wizard);

            // The start is after the finish, so the range is reversed.
            stepA.StartIpAddress = "10.1.2.20";
            stepA.FinishIpAddress = "10.1.2.1";
            // The binding asks the view model for the field's error after each change.
            _ = stepA["FinishIpAddress"];
            Assert.False(buttonsEnabled);

            // Three octets is not an address.
            stepA.FinishIpAddress = "10.1.2";
            _ = stepA["FinishIpAddress"];
            Assert.False(buttonsEnabled);

            stepA.FinishIpAddress = "10.1.2.30";
            _ = stepA["FinishIpAddress"];
            Assert.True(buttonsEnabled);
            // The step writes the field through to the shared wizard.
            Assert.Equal("10.1.2.30", CurrentApplication.Wizard.FinishIpAddress);
        }

        [Fact]
        public void StepC_EnablesFinish_WithALogin_AnyPassword_OrWhenIgnored_WhichFinishReads()
        {
            bool? finishEnabled = null;
            CurrentApplication.EventSystem.Subscribe<WizardFinishEvent>(e => finishEnabled = e.IsVisible);
            // A fresh wizard, so values left by other tests cannot enable Finish.
            CurrentApplication.Wizard = new Wizard();
            var stepC = new WizardStepCUserControlViewModel();
            // With no login, Finish is off from the start.
            Assert.False(finishEnabled);

            stepC.UserName = "admin";
            // A login alone enables Finish, with or without a password.
            Assert.True(finishEnabled);
            stepC.UserPassword = "secret";
            Assert.Equal("secret", CurrentApplication.Wizard.UserPassword);

            stepC.UserName = string.Empty;
            Assert.False(finishEnabled);
            stepC.IsPasswordShow = true;
            stepC.IsSkipStepC = true;
            Assert.True(finishEnabled);
            // The skip is what Finish reads; the password-show setting stays as it was.
            Assert.True(Sensitive.IsIgnoreStepCredentional);
            Assert.True(CurrentApplication.Wizard.IsPasswordShow);
        }
    }
}
