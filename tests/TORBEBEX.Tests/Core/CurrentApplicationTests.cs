using System;
using System.Linq;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.DAL;
using TORBEBEX.Desktop.Common;
using Xunit;

namespace TORBEBEX.Tests.Core
{
    [Collection("Core")]
    public class CurrentApplicationTests : IDisposable
    {
        private readonly EmptyStore _store = new EmptyStore();

        public void Dispose() => _store.Dispose();

        [Fact]
        public void GlobalCredential_IsStored_AndEveryScanningMethodIsLinkedToItOnce()
        {
            var before = DataAccess.ScanningMethods.Create(new ScanningMethod { Target = "10.0.0.1-10.0.0.5", DiscoveryType = DiscoveryType.IpRange });
            // Without a global credential there is nothing to link to.
            CurrentApplication.MapToGlobalCredential(before);
            Assert.Null(CurrentApplication.GetGlobalSensitive());
            Assert.Empty(DataAccess.MapScanningMethodSensitives.ReadAll());

            var global = new Sensitive { Target = "TORBEBEX_Global", Type = AccessType.Ssh, IsActive = true };
            Assert.True(global.SaveCredentials("admin", "secret"));
            global.Id = DataAccess.Sensitives.Create(global);
            // The credential is stored first, so this call and the later ones have something to
            // link to.
            CurrentApplication.MapAllToGlobalCredential();
            var after = DataAccess.ScanningMethods.Create(new ScanningMethod { Target = "CORP", DiscoveryType = DiscoveryType.Domain });
            CurrentApplication.MapToGlobalCredential(after);
            // This is called again after the new method was linked on its own. The link check
            // below shows that no method gets a second link.
            CurrentApplication.MapAllToGlobalCredential();

            Assert.Equal(global.Id, CurrentApplication.GetGlobalSensitive().Id);
            var links = DataAccess.MapScanningMethodSensitives.ReadAll();
            // before was created first, so its id sorts first.
            Assert.Equal(new[] { before, after }, links.Select(l => l.ScanningMethodId).OrderBy(id => id));
            Assert.All(links, l => Assert.Equal(global.Id, l.SensitiveId));

            var stored = Sensitive.GetCredentials("TORBEBEX_Global");
            Assert.Equal("admin", stored.Username);
            Assert.Equal("TORBEBEX_Global", stored.Target);
            // An unknown target gives null, not an exception.
            Assert.Null(Sensitive.GetCredentials("Unknown"));
        }
    }
}
