using System;
using System.Collections.Generic;
using System.Linq;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.DAL;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.OptionsScanningMethodsModule.Services;
using TORBEBEX.OptionsScanningMethodsModule.ViewModels.Commands;
using TORBEBEX.Tests.Core;
using Xunit;

namespace TORBEBEX.Tests.ScanningMethods
{
    /// <summary>
    /// The scanning methods screen (009) through its service and commands, given what its grids
    /// give them (the selected rows). ScanningMethodsViewModel is not built here: its handlers stay
    /// subscribed for the whole run and resolve the service from CurrentApplication.UnityContainer,
    /// which other tests set and clear.
    /// </summary>
    [Collection("Core")]
    public class ScanningMethodsTests : IDisposable
    {
        private readonly EmptyStore _store = new EmptyStore();
        private readonly OptionsScanMethodsService _service = new OptionsScanMethodsService();
        private readonly List<object> _published = new List<object>();
        /// <summary>
        /// Id of the global credential row that every saved method is expected to be linked to.
        /// </summary>
        private readonly long _global;
        private bool _isRecording = true;

        public ScanningMethodsTests()
        {
            _global = DataAccess.Sensitives.Create(new Sensitive { Target = "TORBEBEX_Global", IsActive = true });
            Record<UpdateScanningMethodsEvent>();
            Record<UpdateScanningCredentialDataEvent>();
            Record<CredentialConfigurationEvent>();
            Record<ModalDialogEvent>();
        }

        public void Dispose()
        {
            _isRecording = false;
            _store.Dispose();
        }

        [Fact]
        public void Domain_IsAddedLinkedToTheGlobalCredential_UpdatedInPlace_AndRemovedWithItsLinks()
        {
            var workgroup = new Workgroup { Name = "WORKGROUP", IsEnabled = true };
            // Saved before the domain, so the domain's removal can be checked to leave the
            // workgroup's link alone.
            _service.WorkgroupUpdateRow(workgroup);
            var domain = new ActiveDirectoryInformation { DnsName = "corp.example", NetBiosName = "CORP", IsEnabled = true };

            Assert.True(_service.ActiveDirectoryDomainUpdate(domain));
            Assert.Equal(new[] { _global }, Links(domain.Id));
            // With the DNS name emptied, the listing shows the NetBIOS name in its place.
            domain.DnsName = string.Empty;
            // Same Id, so the save updates the row; the list below holds only one domain.
            Assert.True(_service.ActiveDirectoryDomainUpdate(domain));

            var listed = Assert.Single(_service.GetScanningMethodData().ActiveDirectoryDomainList);
            Assert.Equal((domain.Id, "CORP", true), (listed.Id, listed.DnsName, listed.IsEnabled));
            Assert.Equal(DiscoveryType.AdDomainRange, DataAccess.ScanningMethods.ReadById(domain.Id).DiscoveryType);

            // An unsaved row in the selection is skipped.
            new ActiveDirectoryDomainRemover(_service).Execute(new List<ActiveDirectoryInformation> { listed, new ActiveDirectoryInformation() });
            Assert.Null(DataAccess.ScanningMethods.ReadById(domain.Id));
            Assert.Empty(Links(domain.Id));
            Assert.Equal(new[] { _global }, Links(workgroup.Id));
            // Removal publishes the credential update and then the methods update, once each.
            Assert.Equal(new[] { typeof(UpdateScanningCredentialDataEvent), typeof(UpdateScanningMethodsEvent) }, Published());
        }

        [Fact]
        public void OuFilterAndWorkgroup_AreAddedUpdatedAndRemoved_EachRemovalTakingOnlyItsOwnLinks()
        {
            var workgroup = new Workgroup { Name = "WORKGRUOP", IsEnabled = true };
            Assert.True(_service.WorkgroupUpdateRow(workgroup));
            // Renamed on the same object: the second save updates its row rather than adding one.
            workgroup.Name = "WORKGROUP";
            Assert.True(_service.WorkgroupUpdateRow(workgroup));
            var filter = new ActiveDirectoryOuFilter { FilterName = "Servers" };
            _service.ActiveDirectoryDomainUpdateOuFilter(filter);
            // The filter is saved first as given, then saved again disabled under the same Id.
            filter.IsEnabled = false;
            _service.ActiveDirectoryDomainUpdateOuFilter(filter);

            var data = _service.GetScanningMethodData();
            Assert.Equal((workgroup.Id, "WORKGROUP"), (Assert.Single(data.WorkgroupList).Id, data.WorkgroupList[0].Name));
            Assert.Equal((filter.Id, "Servers", false), (Assert.Single(data.ActiveDirectoryOuFilterList).Id, data.ActiveDirectoryOuFilterList[0].FilterName, data.ActiveDirectoryOuFilterList[0].IsEnabled));
            // Both are the first row of their table.
            Assert.Equal(workgroup.Id, filter.Id);

            new ActiveDirectoryOuFilterRemover(_service).Execute(new List<ActiveDirectoryOuFilter> { filter });
            Assert.Empty(DataAccess.OuFilters.ReadAll());
            // The Ids coincide, so this shows the filter's removal did not delete the workgroup's
            // links by Id.
            Assert.Equal(new[] { _global }, Links(workgroup.Id));

            new WorkgroupRemover(_service).Execute(new List<Workgroup> { workgroup });
            Assert.Empty(DataAccess.ScanningMethods.ReadAll());
            Assert.Empty(Links(workgroup.Id));
        }

        [Fact]
        public void IpRange_IsRefusedUntilValid_ThenSavedOnUpdate_UndoesACancelledEdit_GetsCredentials_AndIsRemovedWithItsLinks()
        {
            var updater = new IpAddressRangeUpdater(_service);
            // Start above end: the order alone makes the range invalid.
            var range = new IpAddressRange { StartIp = "127.0.0.9", EndIp = "127.0.0.1", Description = "Lab", IsPingEnable = true, Timeout = 500, IsEnabled = true };

            // What the grid's start and end cells ask when they are edited.
            Assert.Equal(string.Empty, range["StartIp"]);
            Assert.Equal("Please set correct IP address range.", range["EndIp"]);
            Assert.False(updater.CanExecute(null));
            // 256 is outside an octet's range.
            range.EndIp = "127.0.0.256";
            Assert.Equal("Please set correct End IP address", range["EndIp"]);
            Assert.False(updater.CanExecute(null));
            range.EndIp = "127.0.0.20";
            Assert.Equal(string.Empty, range["EndIp"]);
            Assert.True(updater.CanExecute(null));

            updater.Execute(new List<IpAddressRange> { range });
            var stored = Assert.Single(DataAccess.ScanningMethods.ReadAll());
            // Target joins start and end with "-". IsNoPing and IsNoWindows are the inverse of the
            // ping and Windows switches, and Windows was left off.
            Assert.Equal(("127.0.0.9-127.0.0.20", DiscoveryType.IpRange, false, true, 500, true), (stored.Target, stored.DiscoveryType, stored.IsNoPing, stored.IsNoWindows, stored.TimeOut, stored.Enabled));
            Assert.Equal(new[] { _global }, Links(stored.Id));

            // Set credentials saves the row again, then opens the credential dialog on it.
            var listed = Assert.Single(_service.GetScanningMethodData().IpAddressRangeList);
            Assert.Equal((stored.Id, "127.0.0.9", "127.0.0.20", "TORBEBEX_Global"), (listed.Id, listed.StartIp, listed.EndIp, listed.Credentials));
            // The grid's row edit, cancelled: every field is put back.
            listed.BeginEdit();
            (listed.EndIp, listed.Description, listed.Timeout, listed.IsEnabled, listed.Credentials) = ("127.0.0.30", "Changed", 1, false, "Changed");
            listed.CancelEdit();
            Assert.Equal(("127.0.0.20", "Lab", 500, true, "TORBEBEX_Global"), (listed.EndIp, listed.Description, listed.Timeout, listed.IsEnabled, listed.Credentials));
            // Set after the cancelled edit: the save done by Set credentials is expected to store
            // this, but not the cancelled changes.
            listed.IsWindowsEnable = true;
            _published.Clear();
            new IpAddressRangeAddCredential(_service).Execute(new List<IpAddressRange> { listed });
            var opened = Assert.IsType<CredentialConfigurationEvent>(Assert.Single(_published));
            Assert.Equal((stored.Id, CredentialConfigurationType.IpAddressRange), (opened.Id, opened.CredentialConfigurationType));
            // Two rows selected: only the message dialog is published, with no credential dialog.
            new IpAddressRangeAddCredential(_service).Execute(new List<IpAddressRange> { listed, new IpAddressRange() });
            Assert.Equal("Please select only one single row.", Assert.IsType<ModalDialogEvent>(_published.Last()).Message);
            stored = Assert.Single(DataAccess.ScanningMethods.ReadAll());
            // The Description is still "Lab" from before the cancelled edit. IsNoWindows is false
            // from the Windows switch set before Set credentials saved the row.
            Assert.Equal(("Lab", false), (stored.Description, stored.IsNoWindows));

            new IpAddressRangeRemover(_service).Execute(new List<IpAddressRange> { listed });
            Assert.Empty(DataAccess.ScanningMethods.ReadAll());
            Assert.Empty(Links(stored.Id));

            // Set credentials on a new, unsaved row saves it, then opens the dialog on its new Id.
            _published.Clear();
            new IpAddressRangeAddCredential(_service).Execute(new List<IpAddressRange> { new IpAddressRange { StartIp = "127.0.0.5", EndIp = "127.0.0.6" } });
            stored = Assert.Single(DataAccess.ScanningMethods.ReadAll());
            Assert.Equal(("127.0.0.5-127.0.0.6", stored.Id), (stored.Target, Assert.IsType<CredentialConfigurationEvent>(Assert.Single(_published)).Id));
        }

        [Fact]
        public void DisablingAKind_SwitchesEveryMethodOfThatKindOnly_AndEnablingTurnsThemBackOn()
        {
            _service.IpAddressUpdateRow(new IpAddressRange { StartIp = "127.0.0.1", EndIp = "127.0.0.2", IsEnabled = true });
            // This second range is saved disabled.
            _service.IpAddressUpdateRow(new IpAddressRange { StartIp = "127.0.0.3", EndIp = "127.0.0.3" });
            _service.WorkgroupUpdateRow(new Workgroup { Name = "WORKGROUP", IsEnabled = true });

            Assert.True(_service.UpdateEnableIpAddressScanning(false));
            var data = _service.GetScanningMethodData();
            Assert.False(data.IsIpAddressScanningEnable);
            // Turning IP scanning off leaves the workgroup kind on.
            Assert.True(data.IsWorkgroupScanningEnable);

            Assert.True(_service.UpdateEnableIpAddressScanning(true));
            // Turning it back on enables every range, including the one saved disabled.
            Assert.All(_service.GetScanningMethodData().IpAddressRangeList, r => Assert.True(r.IsEnabled));
        }

        private static IEnumerable<long> Links(long scanningMethodId) =>
            DataAccess.Sensitives.ReadByScanningMethodId(scanningMethodId).Select(s => s.Id);

        private void Record<T>()
        {
            CurrentApplication.EventSystem.Subscribe<T>(e =>
            {
                if (_isRecording) _published.Add(e);
            });
        }

        private IEnumerable<Type> Published() => _published.Select(e => e.GetType());
    }
}
