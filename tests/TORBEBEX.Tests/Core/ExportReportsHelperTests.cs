using System;
using System.IO;
using System.Linq;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.DAL;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.Desktop.Common.Helpers;
using UglyToad.PdfPig;
using Xunit;

namespace TORBEBEX.Tests.Core
{
    [Collection("Core")]
    public class ExportReportsHelperTests : IDisposable
    {
        private readonly EmptyStore _store = new EmptyStore();

        public ExportReportsHelperTests()
        {
            // The report files are written into the store's folder, which EmptyStore doesn't
            // create.
            Directory.CreateDirectory(_store.Folder);
            // The author name comes out in the report header.
            DataAccess.ApplicationOptions.Update(new ApplicationOption { AuthorName = "Ann Smith" });
        }

        public void Dispose() => _store.Dispose();

        /// <summary>
        /// The report's pages, each as its words joined by spaces.
        /// </summary>
        private string[] WriteAndRead(ReportType reportType, long scanId)
        {
            var fileName = Path.Combine(_store.Folder, reportType + ".pdf");
            new ExportReportsHelper().Save2Pdf(reportType, scanId, fileName);
            using (var pdf = PdfDocument.Open(fileName))
            {
                // Words are joined by single spaces, so line breaks don't show in the text the
                // tests compare.
                return pdf.GetPages().Select(p => string.Join(" ", p.GetWords().Select(w => w.Text))).ToArray();
            }
        }

        [Fact]
        public void NetManPlanReport_ListsEachAssetOfTheScanWithItsResults_OverAsManyPagesAsItNeeds()
        {
            var scanId = DataAccess.Scans.Create(new Scan());
            var otherScan = DataAccess.Scans.Create(new Scan());
            // 40 assets are more than one page holds. The test expects more than one page.
            for (var i = 1; i <= 40; i++)
            {
                DataAccess.AssetScanInfos.Create(new AssetScanInfo
                {
                    ScanId = scanId, IpAddress = $"10.0.0.{i}", DiscoveryStatus = "Host is up",
                    NmapResult = ExternalToolStatusType.Done, NmapMessage = "- OK",
                    WmiResult = ExternalToolStatusType.NotExecute, WmiMessage = "Access denied"
                });
            }
            // This asset belongs to another scan and must not appear. The "10." word check below
            // would catch it.
            DataAccess.AssetScanInfos.Create(new AssetScanInfo { ScanId = otherScan, IpAddress = "10.9.9.9" });

            var pages = WriteAndRead(ReportType.NetManPlanReport, scanId);

            Assert.True(pages.Length > 1);
            Assert.StartsWith("Network Management Plan Date:", pages[0]);
            Assert.Contains("Author: Ann Smith Assets: 40", pages[0]);
            var text = string.Join(" ", pages);
            // This shows every address exactly once and in order, with none repeated across page
            // breaks and the other scan's address absent.
            Assert.Equal(Enumerable.Range(1, 40).Select(i => $"10.0.0.{i}"),
                text.Split(' ').Where(w => w.StartsWith("10.")));
            Assert.Contains("10.0.0.40 Discovery: Host is up Nmap: Done - OK WMI: NotExecute Access denied", text);
            // This report has no score.
            Assert.DoesNotContain("Score", text);
        }

        [Fact]
        public void ClientRiskReport_ListsEachAssetsIssuesAndScore_LongIssuesWrappedWithinTheMargins()
        {
            var scanId = DataAccess.Scans.Create(new Scan());
            // 80 words, "issue1" to "issue80", are far too long for one line, so they must wrap.
            var issues = string.Join(" ", Enumerable.Range(1, 80).Select(i => $"issue{i}"));
            DataAccess.AssetScanInfos.Create(new AssetScanInfo
            {
                ScanId = scanId, IpAddress = "192.0.2.7", IssuesShortString = "short", IssuesFullString = issues, IssueScore = 42
            });
            // The newline comes out as a space between the extracted words.
            DataAccess.AssetScanInfos.Create(new AssetScanInfo
            {
                ScanId = scanId, IpAddress = "192.0.2.8", IssuesFullString = "Firewall off\nNo antivirus", IssueScore = 9
            });

            var pages = WriteAndRead(ReportType.ClientRiskReport, scanId);

            var page = Assert.Single(pages);
            Assert.StartsWith("Client Risk Report Date:", page);
            // The full issue string follows "Issues:". IssuesShortString is not printed.
            Assert.Contains($"192.0.2.7 Issues: {issues} Score: 42 192.0.2.8 Issues: Firewall off No antivirus Score: 9", page);
            Assert.DoesNotContain("Nmap", page);
            using (var pdf = PdfDocument.Open(Path.Combine(_store.Folder, "ClientRiskReport.pdf")))
            {
                var pdfPage = pdf.GetPage(1);
                // Every word's right edge lies at least 50 points inside the page width.
                Assert.All(pdfPage.GetWords(), w => Assert.InRange(w.BoundingBox.Right, 0, pdfPage.Width - 50));
            }
        }
    }
}
