using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using TORBEBEX.Core.BOL.BusinessRules.ApplicationLoader;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.BOL.Loader;
using TORBEBEX.Core.BOL.Managers;
using TORBEBEX.Core.DAL;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.Helpers;
using TORBEBEX.VendorService;
using Xunit;

namespace TORBEBEX.Tests.Core
{
    internal static class LocalService
    {
        public static int FreePort()
        {
            // Port 0 lets the system pick an unused port. The listener is stopped so the test's
            // own server can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    [Collection("Core")]
    public class ApplicationLoaderTests : IDisposable
    {
        private readonly EmptyStore _store = new EmptyStore();

        public void Dispose()
        {
            LoaderUpdateRule.ServiceUrl = null;
            _store.Dispose();
        }

        [Fact]
        public void IsValid_RunsEachRuleBetweenItsEvents_AndWithoutOptionsGivesNoConfiguration()
        {
            var port = LocalService.FreePort();
            // The service reports version 999.0, which the loader takes as an update (NeedUpdate
            // below).
            using (var server = new VendorServer(port, "999.0", Path.Combine(_store.Folder, "metrics.log")))
            {
                server.Start();
                LoaderUpdateRule.ServiceUrl = $"http://localhost:{port}/version";
                var loader = new ApplicationLoader();
                var events = new List<string>();
                var progress = new List<double>();
                loader.OnStartProcessing += message => events.Add("start");
                loader.OnFinishProcessing += (result, message, done) =>
                                             {
                                                 events.Add(result ? "ok" : "failed: " + message);
                                                 progress.Add(done);
                                             };

                // The empty store holds no options, so validation fails.
                Assert.False(loader.IsValid());

                // Each rule gets a start and a finish. The configuration rule fails first, and the
                // other two still run.
                Assert.Equal(new[] { "start", "failed: No configuration found.", "start", "ok", "start", "ok" }, events);
                // Progress never goes down and ends at 100, compared to 6 decimal places.
                Assert.Equal(progress.OrderBy(p => p), progress);
                Assert.Equal(100, progress.Last(), 6);
                Assert.IsType<LoaderConfigurationRule>(loader.Errors.Single());
                // A configuration failure alone gives NoConfiguration mode.
                Assert.Equal(ApplicationMode.NoConfiguration, loader.Errors.ToApplicationMode<BusinessRule>());
                Assert.True(loader.NeedUpdate);
            }
        }

        [Fact]
        public void IsValid_GivesRestrictedModeWhenNmapFails_AndFullModeWhenNothingFails()
        {
            // This file is named nmap but is not a program.
            var notNmap = Path.Combine(_store.Folder, "nmap");
            Directory.CreateDirectory(_store.Folder);
            File.WriteAllText(notNmap, "not nmap");
            DataAccess.ApplicationOptions.Update(new ApplicationOption { IsUseNMapApplicationWithoutInstaller = true, ApplicationPath = notNmap });
            // No update service runs there: no update, and not an error.
            LoaderUpdateRule.ServiceUrl = $"http://localhost:{LocalService.FreePort()}/version";

            var restricted = new ApplicationLoader();
            restricted.IsValid();
            Assert.IsType<LoaderNMapRule>(restricted.Errors.Single());
            Assert.Equal(ApplicationMode.RestrictedMode, restricted.Errors.ToApplicationMode<BusinessRule>());
            // An unreachable update service is not counted as an error: the nmap rule is the only
            // one.
            Assert.False(restricted.NeedUpdate);

            var option = DataAccess.ApplicationOptions.ReadAll().Single();
            option.ApplicationPath = "/usr/bin/nmap";
            DataAccess.ApplicationOptions.Update(option);
            var port = LocalService.FreePort();
            // Version 0.0 is not taken as an update.
            using (var server = new VendorServer(port, "0.0", Path.Combine(_store.Folder, "metrics.log")))
            {
                server.Start();
                LoaderUpdateRule.ServiceUrl = $"http://localhost:{port}/version";
                var full = new ApplicationLoader();
                Assert.True(full.IsValid());
                Assert.Equal(ApplicationMode.FullMode, full.Errors.ToApplicationMode<BusinessRule>());
                Assert.False(full.NeedUpdate);
            }

            // The wizard is offered while no scanning method is stored. One Domain method is
            // enough to withdraw it.
            Assert.True(CurrentApplication.IsDialogWizardAvailable);
            DataAccess.ScanningMethods.Create(new ScanningMethod { Target = "CORP", DiscoveryType = DiscoveryType.Domain });
            Assert.False(CurrentApplication.IsDialogWizardAvailable);
        }
    }

    [Collection("Core")]
    public class VendorServiceClientTests
    {
        private sealed class SyncProgress : IProgress<int>
        {
            /// <summary>
            /// Progress&lt;T&gt; would post reports to a synchronization context later. This class
            /// records them at once, so the list is complete when LoadFile returns.
            /// </summary>
            public readonly List<int> Values = new List<int>();
            public Action<int> OnReport = value => { };

            public void Report(int value)
            {
                // Report may be called from threads other than the test's.
                lock (Values)
                {
                    Values.Add(value);
                }
                OnReport(value);
            }
        }

        [Fact]
        public async Task LoadFile_ReportsProgressToTheEnd_AndStopsWhenCancelled()
        {
            var port = LocalService.FreePort();
            // 400,000 bytes, each the index modulo 256 (256 gives 0), enough to produce several
            // progress reports.
            var content = Enumerable.Range(0, 400000).Select(i => (byte)i).ToArray();
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "installer.exe"), content);
            var release = new ManualResetEventSlim();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://localhost:{port}/");
            listener.Start();
            // Sends half of the file, then waits to be released.
            var serving = Task.Run(() =>
            {
                var context = listener.GetContext();
                // The full length is announced but only half is sent. The download then stalls
                // with progress above 0 and below 100.
                context.Response.ContentLength64 = content.Length;
                try
                {
                    context.Response.OutputStream.Write(content, 0, content.Length / 2);
                    context.Response.OutputStream.Flush();
                    // The wait is capped at 10 s so the task ends even if nothing releases it.
                    release.Wait(10000);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // Writing fails once the client has gone; the response is then aborted.
                    context.Response.Abort();
                }
            });

            var servicePort = LocalService.FreePort();
            // This service serves installer.exe under /installer.
            var service = new VendorServer(servicePort, "1.1.0", Path.Combine(folder, "metrics.log"), Path.Combine(folder, "installer.exe"));
            service.Start();
            try
            {
                // As the update dialog does with its UpdateDownloadUrl.
                var loader = new UpdateLoader();
                var progress = new SyncProgress();
                await loader.LoadFile($"http://localhost:{servicePort}/installer", Path.Combine(folder, "cnat.exe"), progress, CancellationToken.None);
                Assert.Equal(content, File.ReadAllBytes(Path.Combine(folder, "cnat.exe")));
                // The reports start at 0, end at 100, include values in between and never go down.
                Assert.Equal(0, progress.Values.First());
                Assert.Equal(100, progress.Values.Last());
                Assert.True(progress.Values.Count > 2);
                Assert.Equal(progress.Values.OrderBy(v => v), progress.Values);

                var cts = new CancellationTokenSource();
                // The first report above 0 cancels, which comes while the server holds back the
                // second half.
                var stalled = new SyncProgress { OnReport = value => { if (value > 0) cts.Cancel(); } };
                await Assert.ThrowsAnyAsync<OperationCanceledException>(
                    () => loader.LoadFile($"http://localhost:{port}/stall", Path.Combine(folder, "stalled.exe"), stalled, cts.Token));
                // A cancelled download never reports 100.
                Assert.DoesNotContain(100, stalled.Values);
            }
            finally
            {
                // This runs even after a failed assert, so the serving task can end. It is awaited
                // for at most 10 s.
                release.Set();
                await Task.WhenAny(serving, Task.Delay(10000));
                listener.Close();
                service.Dispose();
                Directory.Delete(folder, true);
            }
        }
    }

    /// <summary>
    /// This class has no collection attribute; it touches no shared state and may run in parallel.
    /// </summary>
    public class LoaderNMapRuleTests
    {
        [Fact]
        public void Validate4NMAPPath_AcceptsNmap_AndRejectsOtherFiles()
        {
            var rule = new LoaderNMapRule();
            Assert.True(rule.Validate4NMAPPath("/usr/bin/nmap"));

            // A file whose content looks like nmap's version line is still rejected.
            var textFile = Path.GetTempFileName();
            File.WriteAllText(textFile, "Nmap version 7.0");
            Assert.False(rule.Validate4NMAPPath(textFile));
            File.Delete(textFile);
            // A program that runs but is not nmap.
            Assert.False(rule.Validate4NMAPPath("/bin/ls"));
            // A missing file gives false, not an exception.
            Assert.False(rule.Validate4NMAPPath(Path.Combine(Path.GetTempPath(), "no-such-nmap")));
        }
    }
}
