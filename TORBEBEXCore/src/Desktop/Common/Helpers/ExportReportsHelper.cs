using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using Microsoft.Win32;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.DAL;
using TORBEBEX.Desktop.Common.CustomEvents;

namespace TORBEBEX.Desktop.Common.Helpers
{
    /// <summary>
    /// Writes the PDF reports of a scan from its stored AssetScanInfos: the network management plan
    /// (each asset's discovery, Nmap and WMI results) and the client risk report (each asset's
    /// issues and score).
    /// </summary>
    public class ExportReportsHelper
    {
        #region private fields

        private const string FontFamilyName = "Report";
        private const double Margin = 50;
        private const double Indent = 20;

        private readonly XFont _titleFont;
        private readonly XFont _headingFont;
        private readonly XFont _textFont;

        private PdfDocument _document;
        private XGraphics _graphics;
        private double _y;

        #endregion

        #region constructors

        /// <summary>
        /// PDFsharp takes its font resolver once, before the first font is made.
        /// </summary>
        static ExportReportsHelper()
        {
            GlobalFontSettings.FontResolver = new ReportFontResolver();
        }

        public ExportReportsHelper()
        {
            _titleFont = new XFont(FontFamilyName, 18, XFontStyleEx.Bold);
            _headingFont = new XFont(FontFamilyName, 11, XFontStyleEx.Bold);
            _textFont = new XFont(FontFamilyName, 10, XFontStyleEx.Regular);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Asks for the file with a save-file dialog and writes the report of the current scan to
        /// it. When it ends, written, cancelled or failed, it gives the screen back: the report
        /// commands, the status bar and the main panel.
        /// </summary>
        public void Save2PdfWithDialog(ReportType reportType)
        {
            TorbebexLogger.GetLogger.Info("Method: Save2PdfWithDialog - Started");
            try
            {
                var scanId = CurrentApplication.NetworkExplorer.ScanId;
                var fileName = AskFileName(reportType);
                if (!string.IsNullOrEmpty(fileName))
                {
                    Save2Pdf(reportType, scanId, fileName);
                }
            }
            catch (Exception e)
            {
                TorbebexLogger.GetLogger.Error(e, "Method: Save2PdfWithDialog - the report was not written");
            }
            finally
            {
                PublishReportFinished();
            }
            TorbebexLogger.GetLogger.Info("Method: Save2PdfWithDialog - Finished");
        }

        /// <summary>
        /// Writes the report of the scan to the file: a title, the date, the author from the
        /// options, then one block per asset of the scan.
        /// </summary>
        public void Save2Pdf(ReportType reportType, long scanId, string fileName)
        {
            TorbebexLogger.GetLogger.Info("Method: Save2Pdf {0} of scan {1} - Started", reportType, scanId);

            var assets = DataAccess.AssetScanInfos.ReadByScanId(scanId);
            var title = reportType == ReportType.ClientRiskReport ? "Client Risk Report" : "Network Management Plan";

            using (_document = new PdfDocument())
            {
                _document.Info.Title = title;
                AddPage();

                WriteLines(title, _titleFont, 0);
                WriteLines($"Date: {DateTime.Now:g}", _textFont, 0);
                WriteLines($"Author: {CurrentApplication.ApplicationOption.AuthorName}", _textFont, 0);
                WriteLines($"Assets: {assets.Count}", _textFont, 0);

                foreach (var asset in assets)
                {
                    _y += _textFont.GetHeight();
                    WriteLines(asset.IpAddress, _headingFont, 0);
                    foreach (var line in reportType == ReportType.ClientRiskReport ? ClientRiskLines(asset) : NetManPlanLines(asset))
                    {
                        WriteLines(line, _textFont, Indent);
                    }
                }

                _graphics.Dispose();
                _document.Save(fileName);
            }

            TorbebexLogger.GetLogger.Info("Method: Save2Pdf - Finished");
        }

        #endregion

        #region private methods

        /// <summary>
        /// The chosen file, or null when the dialog was cancelled. The dialog needs an STA thread,
        /// and the caller's thread is not one.
        /// </summary>
        private static string AskFileName(ReportType reportType)
        {
            string fileName = null;
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    fileName = ShowSaveFileDialog(reportType);
                }
                catch (Exception e)
                {
                    error = e;
                }
            }) { Name = "Save_pdf_Dialog" };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
            {
                throw error;
            }
            return fileName;
        }

        // Names WPF types (PresentationFramework), so it is kept apart from the PDF writing, which
        // also runs where WPF is missing.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ShowSaveFileDialog(ReportType reportType)
        {
            var dialog = new SaveFileDialog
            {
                Title = "Save the report",
                Filter = "PDF files (*.pdf)|*.pdf",
                DefaultExt = ".pdf",
                FileName = $"{reportType} {DateTime.Now:yyyy-MM-dd HHmm}.pdf"
            };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        private static void PublishReportFinished()
        {
            CurrentApplication.EventSystem.Publish(new GenerateReportCommnadEvent { CanExecute = true });
            CurrentApplication.EventSystem.Publish(new GenerateReporPdftCommnadEvent { CanExecute = true });
            CurrentApplication.EventSystem.Publish(new ScanProcessStateEvent { IsRunning = false });
            PublishReportPanelVisible();
        }

        // Names System.Windows.Visibility (PresentationCore), so it is kept in a method of its own.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void PublishReportPanelVisible()
        {
            CurrentApplication.EventSystem.Publish(new GenerateReportEvent { Visibility = Visibility.Visible });
        }

        private static IEnumerable<string> NetManPlanLines(AssetScanInfo asset)
        {
            yield return $"Discovery: {asset.DiscoveryStatus}";
            yield return $"Nmap: {asset.NmapResult} {asset.NmapMessage}";
            yield return $"WMI: {asset.WmiResult} {asset.WmiMessage}";
        }

        private static IEnumerable<string> ClientRiskLines(AssetScanInfo asset)
        {
            yield return $"Issues: {asset.IssuesFullString}";
            yield return $"Score: {asset.IssueScore}";
        }

        private void AddPage()
        {
            _graphics?.Dispose();
            var page = _document.AddPage();
            page.Size = PageSize.A4;
            _graphics = XGraphics.FromPdfPage(page);
            _y = Margin;
        }

        /// <summary>
        /// Writes the text from the left margin plus the indent, broken into lines at its line
        /// breaks and where a word would pass the right margin; a new page starts when the line
        /// would pass the bottom margin.
        /// </summary>
        private void WriteLines(string text, XFont font, double indent)
        {
            var width = _graphics.PageSize.Width - 2 * Margin - indent;
            foreach (var paragraph in (text ?? string.Empty).Replace("\r", string.Empty).Split('\n'))
            {
                var line = string.Empty;
                foreach (var word in paragraph.Split(' '))
                {
                    var longer = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && _graphics.MeasureString(longer, font).Width > width)
                    {
                        WriteLine(line, font, indent);
                        line = word;
                    }
                    else
                    {
                        line = longer;
                    }
                }
                WriteLine(line, font, indent);
            }
        }

        private void WriteLine(string line, XFont font, double indent)
        {
            var height = font.GetHeight();
            if (_y + height > _graphics.PageSize.Height - Margin)
            {
                AddPage();
            }
            _graphics.DrawString(line, font, XBrushes.Black, Margin + indent, _y, XStringFormats.TopLeft);
            _y += height;
        }

        #endregion
    }
}
