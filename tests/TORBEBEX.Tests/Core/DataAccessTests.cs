using System;
using System.Linq;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.DAL;
using TORBEBEX.Desktop.Common.CustomEvents;
using Xunit;

namespace TORBEBEX.Tests.Core
{
    [Collection("Core")]
    public class DataAccessTests : IDisposable
    {
        private readonly EmptyStore _store = new EmptyStore();

        public void Dispose() => _store.Dispose();

        [Fact]
        public void ScanningMethod_IsFoundByEachQuery_AlsoAfterReopen_UnderEitherNameOfItsType()
        {
            var created = new DateTime(2024, 5, 6, 7, 8, 9);
            var rangeId = DataAccess.ScanningMethods.Create(new ScanningMethod
            {
                Target = "10.0.0.1-10.0.0.9", DiscoveryType = DiscoveryType.IpRange, CreateDate = created,
                Description = "Scanning 10.0.0.1-10.0.0.9", Enabled = true, IsNoPing = true, TimeOut = 30
            });
            var workgroupId = DataAccess.ScanningMethods.Create(new ScanningMethod
            {
                Target = "WORKGROUP", DiscoveryType = DiscoveryType.Workgroup, DomainId = 4, Enabled = true
            });

            // In an empty store, ids start at 1 and go up by one with each create.
            Assert.Equal(new long[] { 1, 2 }, new[] { rangeId, workgroupId });
            // Everything read below comes from the files in the folder, not from what this process
            // still holds.
            _store.Reopen();

            var range = DataAccess.ScanningMethods.ReadById(rangeId);
            Assert.Equal("10.0.0.1-10.0.0.9", range.Target);
            Assert.Equal(created, range.CreateDate);
            // IsNoWindows was never set, so it reads back false.
            Assert.True(range.IsNoPing && range.Enabled && !range.IsNoWindows);
            Assert.Equal(30, range.TimeOut);
            Assert.Equal(2, DataAccess.ScanningMethods.ReadAll().Count);
            // The wizard writes Workgroup/Domain and the mapping dialog asks for Range, where the
            // scanning-methods screen uses WorkGroup/AdDomainRange and IpRange.
            Assert.Equal(rangeId, DataAccess.ScanningMethods.ReadByDiscoveryType(DiscoveryType.Range).Single().Id);
            var workgroup = DataAccess.ScanningMethods.ReadByDiscoveryType(DiscoveryType.WorkGroup).Single();
            Assert.Equal(4, workgroup.DomainId);
            // The workgroup method is not found under the domain type's name.
            Assert.Empty(DataAccess.ScanningMethods.ReadByDiscoveryType(DiscoveryType.AdDomainRange));

            workgroup.Enabled = false;
            Assert.True(DataAccess.ScanningMethods.Update(workgroup));
            Assert.False(DataAccess.ScanningMethods.ReadById(workgroupId).Enabled);
            // An update of an id that isn't stored gives false and adds no row.
            Assert.False(DataAccess.ScanningMethods.Update(new ScanningMethod { Id = 99 }));

            Assert.True(DataAccess.ScanningMethods.Delete(workgroupId));
            // Only the first delete finds the row.
            Assert.False(DataAccess.ScanningMethods.Delete(workgroupId));
            Assert.Null(DataAccess.ScanningMethods.ReadById(workgroupId));
            // A deleted row's id is not given out again: links that still name it stay dangling.
            Assert.Equal(3, DataAccess.ScanningMethods.Create(new ScanningMethod { Target = "10.0.1.1" }));
        }

        [Fact]
        public void CredentialLinks_AreReadByMethodAndByMappingRow_FilledOnReadAll_AndDeletedPerMethod()
        {
            var admin = DataAccess.Sensitives.Create(new Sensitive { Target = "Admin", Type = AccessType.Windows, IsActive = true });
            var backup = DataAccess.Sensitives.Create(new Sensitive { Target = "Backup" });
            var method = DataAccess.ScanningMethods.Create(new ScanningMethod { Target = "CORP", DiscoveryType = DiscoveryType.AdDomainRange });
            var other = DataAccess.ScanningMethods.Create(new ScanningMethod { Target = "10.0.0.5" });

            DataAccess.Sensitives.MapScanningMethod(admin, method);
            var backupLink = DataAccess.Sensitives.MapScanningMethod(backup, method);
            // A link may name credential 0, meaning no credential. ReadAll then leaves its
            // Sensitive null.
            var noCredential = DataAccess.Sensitives.MapScanningMethod(0, other);
            _store.Reopen();

            // The credentials come back in the order the links were made.
            Assert.Equal(new[] { "Admin", "Backup" }, DataAccess.Sensitives.ReadByScanningMethodId(method).Select(s => s.Target));
            // A mappings grid row stands for all the links of its scanning method.
            Assert.Equal(new[] { admin, backup }, DataAccess.Sensitives.ReadByMapScanningMethodSensitivesId(backupLink).Select(s => s.Id));
            Assert.Empty(DataAccess.Sensitives.ReadByScanningMethodId(other));
            // The target is matched regardless of case: "admin" finds "Admin".
            Assert.Equal(AccessType.Windows, DataAccess.Sensitives.ReadByTarget("admin").Single().Type);
            Assert.Equal(method, DataAccess.MapScanningMethodSensitives.ReadById(backupLink).ScanningMethodId);

            var links = DataAccess.MapScanningMethodSensitives.ReadAll();
            Assert.Equal(3, links.Count);
            Assert.All(links.Where(l => l.ScanningMethodId == method), l => Assert.Equal("CORP", l.ScanningMethod.Target));
            Assert.Equal("Backup", links.Single(l => l.Id == backupLink).Sensitive.Target);
            var empty = links.Single(l => l.Id == noCredential);
            Assert.Null(empty.Sensitive);
            Assert.Equal("10.0.0.5", empty.ScanningMethod.Target);

            Assert.True(DataAccess.MapScanningMethodSensitives.DeleteByScanningMethodId(method));
            // The first call removed every link of the method, so the second finds nothing to
            // delete.
            Assert.False(DataAccess.MapScanningMethodSensitives.DeleteByScanningMethodId(method));
            Assert.Equal(noCredential, DataAccess.MapScanningMethodSensitives.ReadAll().Single().Id);
            Assert.Empty(DataAccess.Sensitives.ReadByScanningMethodId(method));
        }
    }
}
