using System;
using System.Collections.Generic;
using System.Linq;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.DAL;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.LayoutRootModule.Services;
using TORBEBEX.LayoutRootModule.ViewModels;
using TORBEBEX.OptionsCredentialsModule.Services;
using TORBEBEX.OptionsCredentialsModule.ViewModels.Commands;
using TORBEBEX.Tests.Core;
using Xunit;

namespace TORBEBEX.Tests.Credentials
{
    /// <summary>
    /// The credentials screen (006: its service and commands) with the credential dialogs' services
    /// and view models (003), without their WPF views: a test does what a view does with an event.
    /// </summary>
    [Collection("Core")]
    public class CredentialsScreenTests : IDisposable
    {
        /// <summary>
        /// Static because the handlers are subscribed once, in the static constructor, and a
        /// subscription stays for the whole run.
        /// </summary>
        private static readonly List<object> Published = new List<object>();
        private readonly EmptyStore _store = new EmptyStore();
        private readonly CredentialService _dialogs = new CredentialService();
        private readonly OptionsCredentialsService _screen = new OptionsCredentialsService();

        static CredentialsScreenTests()
        {
            // The events that open the dialogs.
            CurrentApplication.EventSystem.Subscribe<CredentialMappingModalDialogEvent>(Published.Add);
            CurrentApplication.EventSystem.Subscribe<CredentialConfigurationEvent>(Published.Add);
            // A ModalDialogEvent is what a refused selection publishes: a warning instead of a
            // dialog.
            CurrentApplication.EventSystem.Subscribe<ModalDialogEvent>(Published.Add);
        }

        public CredentialsScreenTests()
        {
            // xUnit builds a new instance for each test, so clearing here leaves each test only
            // the events it caused.
            Published.Clear();
        }

        public void Dispose() => _store.Dispose();

        /// <summary>
        /// Stores an IpRange scanning method on the given target and returns its Id.
        /// </summary>
        private static long IpRange(string target) =>
            DataAccess.ScanningMethods.Create(new ScanningMethod { Target = target, DiscoveryType = DiscoveryType.IpRange });

        /// <summary>
        /// What the credential dialog stores on OK for a new credential; returns its Id.
        /// </summary>
        private long AddCredential(string name)
        {
            // Id 0 means a new credential. The credential is then found by its name, so names must
            // be unique for Single to hold.
            _dialogs.SetCredentialEntity(0, "Windows", name, "admin", "secret");
            return DataAccess.Sensitives.ReadByTarget(name).Single().Id;
        }

        #region Credentials

        [Fact]
        public void AddedCredential_IsListed_AndAnEditKeepsItsId_SoItsMappingKeepsIt()
        {
            var id = AddCredential("Office");
            var added = Assert.Single(_screen.GetCredentialData().Credentials);
            Assert.Equal((id, "Office", "admin", "Windows", true), (added.Id, added.Name, added.Login, added.Type, added.IsActive));
            // The mapping is made before the edit, so it only stays listed if the edit keeps the
            // credential's Id.
            DataAccess.Sensitives.MapScanningMethod(id, IpRange("10.0.0.1-10.0.0.9"));

            // Edit opens the dialog on the stored name and login; OK stores the new ones.
            var opened = _dialogs.GetCredentialEntity(id);
            Assert.Equal(("Office", "admin", "Windows"), (opened.Name, opened.Login, opened.SelectedUserTypeName));
            _dialogs.SetCredentialEntity(id, "Windows", "Office", "root", "new secret");

            var data = _screen.GetCredentialData();
            var edited = Assert.Single(data.Credentials);
            Assert.Equal((id, "root"), (edited.Id, edited.Login));
            Assert.Equal("new secret", Sensitive.GetCredentials("Office").Password);
            // A mapping's Credentials column shows credential names, not Ids.
            Assert.Equal("Office", Assert.Single(data.Mappings).Credentials);

            // A new name: the login is stored under it, where the edit dialog looks for it.
            _dialogs.SetCredentialEntity(id, "Windows", "Head office", "root", "new secret");
            Assert.Equal(("Head office", "root"), (_dialogs.GetCredentialEntity(id).Name, _dialogs.GetCredentialEntity(id).Login));
        }

        [Fact]
        public void RemoveCredentials_DeletesTheSelectedRows()
        {
            AddCredential("Office");
            AddCredential("Lab");

            // Execute takes the selected rows, here the single "Office" row.
            new CredentialRemover(_screen).Execute(_screen.GetCredentialData().Credentials.Where(c => c.Name == "Office").ToList());

            Assert.Equal("Lab", Assert.Single(_screen.GetCredentialData().Credentials).Name);
        }

        [Fact]
        public void DuplicateName_IsRefused_ExceptForTheCredentialBeingEdited()
        {
            var id = AddCredential("Office");

            // The second argument is the Id of the credential being edited. 0 means a new one,
            // which clashes with every stored name.
            Assert.False(_dialogs.ValidateSensitiveTarget("Office", 0));
            // The credential store ignores case: "office" would replace "Office"'s entry.
            Assert.False(_dialogs.ValidateSensitiveTarget("office", 0));
            Assert.True(_dialogs.ValidateSensitiveTarget("Office", id));
            Assert.True(_dialogs.ValidateSensitiveTarget("Lab", 0));
        }

        #endregion

        #region Mappings

        [Fact]
        public void AddMapping_OffersIpRangesUnderRange_AndLinksTheChosenMethodToTheGlobalCredential()
        {
            var range = IpRange("10.0.0.1-10.0.0.9");
            // "TORBEBEX_Global" is the credential that the add-mapping dialog links the method to,
            // as the assert below checks.
            AddCredential("TORBEBEX_Global");

            // AddMappingCommand opens the dialog with Id 0; choosing a type lists its methods.
            var dialog = new ModalDialogCredentialMappingViewModel();
            // The Range type lists IpRange methods too, so the method stored as IpRange is the
            // only one offered.
            dialog.UpdateCredentialMappingDomains(dialog.CredentialMappingTypes.Single(t => t.Id == (long)DiscoveryType.Range).Id);
            var method = Assert.Single(dialog.CredentialMappingDomains);
            // DomainName follows the single method listed.
            Assert.Equal("10.0.0.1-10.0.0.9", dialog.DomainName);
            dialog.AddScanningMethodCredentialMapping(method.Id);

            var mapping = Assert.Single(_screen.GetCredentialData().Mappings);
            Assert.Equal((range, "10.0.0.1-10.0.0.9", "TORBEBEX_Global"), (mapping.ScanningMethodId, mapping.MappedTo, mapping.Credentials));
        }

        [Fact]
        public void EditMapping_OpensOnItsMethod_AndOkMovesThatMappingWithItsCredentials()
        {
            var second = IpRange("10.0.1.1-10.0.1.9");
            var first = IpRange("10.0.0.1-10.0.0.9");
            DataAccess.Sensitives.MapScanningMethod(AddCredential("Office"), first);
            // Two credentials on one method make one mapping row, whose Credentials reads
            // "Office,Lab" in creation order.
            DataAccess.Sensitives.MapScanningMethod(AddCredential("Lab"), first);
            var mapping = Assert.Single(_screen.GetCredentialData().Mappings);

            new MappingUpdater(_screen).Execute(new List<Mapping> { mapping });
            // The dialog gets the mapping's Id from the published event, as its view would.
            var dialog = new ModalDialogCredentialMappingViewModel { MappingEntityId = Assert.Single(Published.OfType<CredentialMappingModalDialogEvent>()).Id };
            dialog.InitializeData();
            Assert.Equal((DiscoveryType.IpRange.ToString(), "10.0.0.1-10.0.0.9"), (dialog.MappingTypeName, dialog.DomainName));
            dialog.AddScanningMethodCredentialMapping(second);

            var edited = Assert.Single(_screen.GetCredentialData().Mappings);
            // Both links move to the second method: the row keeps its Id and the link count stays
            // 2.
            Assert.Equal((mapping.Id, second, "Office,Lab"), (edited.Id, edited.ScanningMethodId, edited.Credentials));
            Assert.Equal(2, DataAccess.MapScanningMethodSensitives.ReadAll().Count);
        }

        [Fact]
        public void RemoveMapping_DeletesEveryLinkOfItsMethod_AndReportsWhetherAnyWent()
        {
            var range = IpRange("10.0.0.1-10.0.0.9");
            var other = IpRange("10.0.1.1-10.0.1.9");
            DataAccess.Sensitives.MapScanningMethod(AddCredential("Office"), range);
            DataAccess.Sensitives.MapScanningMethod(AddCredential("Lab"), range);
            // Credential Id 0 gives the other method a mapping row with no credential, whose
            // Credentials is "".
            DataAccess.Sensitives.MapScanningMethod(0, other);
            var mapping = _screen.GetCredentialData().Mappings.Single(m => m.ScanningMethodId == range);

            Assert.True(_screen.MappingRemove(mapping));
            // The second call finds no links left for the method, so it reports false.
            Assert.False(_screen.MappingRemove(mapping));

            Assert.Equal(other, Assert.Single(_screen.GetCredentialData().Mappings).ScanningMethodId);
        }

        #endregion

        #region Set credentials

        [Fact]
        public void SetCredentialsOnAMapping_NeedsOneRow_TicksTheLinkedOnes_AndStoresTheSelection()
        {
            var range = IpRange("10.0.0.1-10.0.0.9");
            var other = IpRange("10.0.1.1-10.0.1.9");
            var office = AddCredential("Office");
            AddCredential("Lab");
            // The mapping row of range gets Id 2, the Id of the other method: they must not mix.
            DataAccess.Sensitives.MapScanningMethod(0, other);
            DataAccess.Sensitives.MapScanningMethod(office, range);
            var mappings = _screen.GetCredentialData().Mappings;
            var command = new ScanningMappingAddCredential(_screen);

            // Both rows are passed, so the command refuses with a warning and opens no dialog.
            command.Execute(mappings);
            Assert.Equal(ModalDialogType.Warning, Assert.Single(Published.OfType<ModalDialogEvent>()).DialogType);
            command.Execute(mappings.Where(m => m.ScanningMethodId == range).ToList());
            var opened = Assert.Single(Published.OfType<CredentialConfigurationEvent>());

            var dialog = new ModalDialogAddCredentialViewModel { EntityId = opened.Id, CredentialConfigurationType = opened.CredentialConfigurationType };
            dialog.InitializeCredentials();
            // The list follows creation order, and only credentials linked to this mapping's
            // method are ticked.
            Assert.Equal(new[] { ("Office", true), ("Lab", false) }, dialog.AvailableCredentials.Select(c => (c.Name, c.IsSelected)));
            // Flipping every tick leaves only "Lab" selected.
            dialog.AvailableCredentials.ForEach(c => c.IsSelected = !c.IsSelected);
            dialog.SelectAddButtonCommand.Execute(null);

            var stored = _screen.GetCredentialData().Mappings;
            Assert.Equal("Lab", stored.Single(m => m.ScanningMethodId == range).Credentials);
            // The other method's row is untouched by the selection on range.
            Assert.Equal("", stored.Single(m => m.ScanningMethodId == other).Credentials);
        }

        [Fact]
        public void SetCredentialsOnAnIpRange_TicksTheLinkedOnes_AndAnEmptySelectionLeavesTheRangeWithout()
        {
            var range = IpRange("10.0.0.1-10.0.0.9");
            AddCredential("Office");
            DataAccess.Sensitives.MapScanningMethod(AddCredential("Lab"), range);

            // 009's IpAddressRangeAddCredential opens the dialog with the scanning method's Id.
            var dialog = new ModalDialogAddCredentialViewModel { EntityId = range, CredentialConfigurationType = CredentialConfigurationType.IpAddressRange };
            dialog.InitializeCredentials();
            // "Office" is unlinked and "Lab" is linked to range.
            Assert.Equal(new[] { false, true }, dialog.AvailableCredentials.Select(c => c.IsSelected));
            dialog.AvailableCredentials.ForEach(c => c.IsSelected = true);
            dialog.SelectAddButtonCommand.Execute(null);
            Assert.Equal(new[] { "Office", "Lab" }, DataAccess.Sensitives.ReadByScanningMethodId(range).Select(s => s.Target));

            // Initializing again reads the links just stored.
            dialog.InitializeCredentials();
            dialog.AvailableCredentials.ForEach(c => c.IsSelected = false);
            dialog.SelectAddButtonCommand.Execute(null);
            Assert.Empty(DataAccess.Sensitives.ReadByScanningMethodId(range));
            // A method with no links left still shows as a mapping row, with empty Credentials.
            Assert.Equal("", Assert.Single(_screen.GetCredentialData().Mappings).Credentials);
        }

        #endregion
    }
}
