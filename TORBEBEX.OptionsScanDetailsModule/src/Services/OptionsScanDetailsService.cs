/*
 * Builds, filters, exports and stores the per-IP results of the current network scan.
 * UpdateAssetFilterList reads the stored rows for the shared
 * CurrentApplication.NetworkExplorer.ScanId, keeps rows according to a ScanDetailFilterType id and
 * the text of NmapMessage, and maps each kept row through FillAssetScanInfoData.
 * FillAssetFilterList supplies the filter choices whose ids feed that method. ExportToXmlFile
 * writes given items to a user-chosen XML file. SaveAssetScanInfoData writes items back as rows,
 * creating a scan first when ScanId is 0.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Remoting.Contexts;
using System.Xml.Linq;
using Microsoft.Win32;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.BOL.Managers;
using TORBEBEX.Core.DAL;
using TORBEBEX.Core.Helpers;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.LayoutRootModule.ViewModels;

namespace TORBEBEX.OptionsScanDetailsModule.Services
{
    [Synchronization]
    public class OptionsScanDetailsService
    {
        /// <summary>
        /// Rows are read from storage on every call. Select, AllIPs and any id outside the enum all
        /// return every row unchanged, so an unknown id never yields an empty list.
        /// </summary>
        public ObservableCollection<AssetInformationItem> UpdateAssetFilterList(long id)
        {
            var assetScanInfos = DataAccess.AssetScanInfos.ReadByScanId(CurrentApplication.NetworkExplorer.ScanId);
            ObservableCollection<AssetInformationItem> items = new ObservableCollection<AssetInformationItem>();
            switch (id)
            {
                case (long)ScanDetailFilterType.Select:
                    items = ScanInfoIntemsFullList(assetScanInfos);
                    break;
                case (long)ScanDetailFilterType.AllIPs:
                    items = ScanInfoIntemsFullList(assetScanInfos); // all items
                    break;
                case (long)ScanDetailFilterType.IPsWithAsset:
                    foreach (AssetScanInfo assetScanInfo in assetScanInfos)
                    {
                        // "No data".ToUpper() is "NO DATA", and Contains compares
                        // case-sensitively, so a message such as "No data" in mixed case counts as
                        // having an asset. A null NmapMessage puts the row in neither filtered
                        // list.
                        if (assetScanInfo.NmapMessage != null && !assetScanInfo.NmapMessage.Contains("No data".ToUpper()))
                        {
                            items.Add(FillAssetScanInfoData(assetScanInfo));
                        }
                    }
                    break;
                case (long)ScanDetailFilterType.IPsWithoutAsset:
                    foreach (AssetScanInfo assetScanInfo in assetScanInfos)
                    {
                        // The complement of the case above: "NO DATA RECEIVED" lands here.
                        // Together with the null rule, the two filtered lists can hold fewer rows
                        // than AllIPs.
                        if (assetScanInfo.NmapMessage != null && assetScanInfo.NmapMessage.Contains("No data".ToUpper()))
                        {
                            items.Add(FillAssetScanInfoData(assetScanInfo));
                        }
                    }
                    break;
                default:
                    items = ScanInfoIntemsFullList(assetScanInfos);
                    break;
            }
            return items;
        }

        /// <summary>
        /// Keeps the order of the rows it is given; an empty list gives an empty collection.
        /// </summary>
        private ObservableCollection<AssetInformationItem> ScanInfoIntemsFullList(List<AssetScanInfo> listAssetsFull)
        {
            ObservableCollection<AssetInformationItem> items = new ObservableCollection<AssetInformationItem>();
            foreach (AssetScanInfo assetScanInfo in listAssetsFull)
            {
                items.Add(FillAssetScanInfoData(assetScanInfo));
            }

            return items;
        }

        /// <summary>
        /// DatabaseStatus is set to Done for every row whatever was stored. CriticalIssues splits
        /// the full text on '\n', so "a\nb" gives two entries and null or empty gives none. A
        /// trailing newline yields an empty last entry.
        /// </summary>
        private AssetInformationItem FillAssetScanInfoData(AssetScanInfo assetScanInfo)
        {
            return new AssetInformationItem
            {
                IpAddress = assetScanInfo.IpAddress,
                DiscoveryStatus = assetScanInfo.DiscoveryStatus,
                DatabaseStatus = ExternalToolStatusType.Done,
                NmapStatus = assetScanInfo.NmapResult,
                NmapMessage = assetScanInfo.NmapMessage,
                WmiStatus = assetScanInfo.WmiResult,
                WmiMessage = assetScanInfo.WmiMessage,
                CriticalIssues = string.IsNullOrEmpty(assetScanInfo.IssuesFullString) ? new List<string>() : assetScanInfo.IssuesFullString.Split('\n').ToList(),
                CriticalIssuesShortText = assetScanInfo.IssuesShortString,
                CriticalIssuesFullText = assetScanInfo.IssuesFullString,
                IssueScore = assetScanInfo.IssueScore,
            };
        }

        /// <summary>
        /// The metrics event is recorded before the dialog opens, so a cancelled export is still
        /// counted. The suggested file name carries the current local time to the second in
        /// yyyyMMdd_HHmmss form.
        /// </summary>
        public void ExportToXmlFile(ObservableCollection<AssetInformationItem> items)
        {
            TorbebexLogger.GetLogger.Debug("Method: ExportToXmlFile - Started");
            MetricsCollectionManager.EventOccured(MetricsEvent.ScanDetailsExporterUsage, null);
            var dialogue = new SaveFileDialog
            {
                FileName = "TORBEBEX_Scanning_Details_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".xml",
                DefaultExt = ".xml",
                Filter = "XML (.xml)|*.xml"
            };

            // Show save file dialog box
            bool? result = dialogue.ShowDialog();
            // Process save file dialog box results 
            if (result == true)
            {
                // A failure is logged and told to the user in an error dialog.
                try
                {
                    // Save Document
                    XElement lstAssets = new XElement(
                        "Assets",
                        items.Select(
                            asset =>
                                new XElement("Asset",
                                    new XAttribute("IpAddress", asset.IpAddress),
                                    new XElement("DiscoveryStatus", asset.DiscoveryStatus),
                                    new XElement("NmapMessage", asset.NmapMessage),
                                    new XElement("WmiMessage", asset.WmiMessage),
                                    new XElement("IssueScore", asset.IssueScore)
                                    ))
                        );

                    // A null IpAddress makes the XAttribute constructor throw, which ends in the
                    // catch with nothing written. Null message fields just give empty elements.
                    lstAssets.Save(dialogue.FileName);
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged, at trace level. The user sees the
                    // fixed text of the dialog published next.
                    TorbebexLogger.GetLogger.Error("Method: ExportToXmlFile - thrown and Exception ");
                    TorbebexLogger.GetLogger.Trace("Method: ExportToXmlFile - Exception Mesasge : {0}", ex.Message);
                    CurrentApplication.EventSystem.Publish(new ModalDialogEvent { Title = "Export", Message = "The file could not be saved.", DialogType = ModalDialogType.Error });
                }
            }

            TorbebexLogger.GetLogger.Debug("Method: ExportToXmlFile - Finished");
        }

        /// <summary>
        /// Select is the only preselected entry. Each Id is the enum value cast to long, so a
        /// chosen entry's Id can go straight to UpdateAssetFilterList.
        /// </summary>
        public List<MappingEntitty> FillAssetFilterList()
        {
            return new List<MappingEntitty>
            {
                new MappingEntitty
                {
                    Id = (long)ScanDetailFilterType.Select,
                    IsSelected = true,
                    Name = ScanDetailFilterType.Select.GetDescription(),
                },
                new MappingEntitty
                {
                    Id = (long)ScanDetailFilterType.AllIPs,
                    Name = ScanDetailFilterType.AllIPs.GetDescription()
                },

                new MappingEntitty
                {
                    Id = (long)ScanDetailFilterType.IPsWithAsset,
                    Name = ScanDetailFilterType.IPsWithAsset.GetDescription()
                },
                new MappingEntitty
                {
                    Id = (long)ScanDetailFilterType.IPsWithoutAsset,
                    Name = ScanDetailFilterType.IPsWithoutAsset.GetDescription()
                },
            };
        }

        /// <summary>
        /// Returns the scan manager's counter, not the number of stored rows, so the two can
        /// differ.
        /// </summary>
        public int GetTotalScanedCount()
        {
            return CurrentApplication.NetworkExplorer.ScanManager.ScanCounter;
        }

        public void SaveAssetScanInfoData(IEnumerable<AssetInformationItem> items)
        {
            foreach (AssetInformationItem item in items)
            {
                // Without a scan one is created for the first item, and every row is stored under
                // its id.
                if (CurrentApplication.NetworkExplorer.ScanId == 0)
                {
                    CurrentApplication.NetworkExplorer.ScanId = DataAccess.Scans.Create(new Scan());
                }

                // Each call adds a new row per item and checks for no existing row with the same
                // IP, so saving the same items twice stores them twice. DatabaseStatus and
                // CriticalIssues are not stored; on reading back, FillAssetScanInfoData rebuilds
                // them.
                DataAccess.AssetScanInfos.Create(new AssetScanInfo
                {
                    ScanId = CurrentApplication.NetworkExplorer.ScanId,
                    DiscoveryStatus = item.DiscoveryStatus,
                    IpAddress = item.IpAddress,
                    NmapMessage = item.NmapMessage,
                    NmapResult = item.NmapStatus,
                    WmiMessage = item.WmiMessage,
                    WmiResult = item.WmiStatus,
                    IssuesShortString = item.CriticalIssuesShortText,
                    IssuesFullString = item.CriticalIssuesFullText,
                    IssueScore = item.IssueScore,
                });
            }
        }


    }

    /// <summary>
    /// Values start at 1. UpdateAssetFilterList compares them as long, so renumbering them changes
    /// which filter an already built list selects.
    /// </summary>
    public enum ScanDetailFilterType
    {
        /// <summary>
        /// The values serve as the MappingEntitty ids of the filter list and as the switch cases in
        /// UpdateAssetFilterList. Description supplies the text shown in the filter list.
        /// </summary>
        [Description("-- Select --")] Select = 1,
        [Description("All IPs")] AllIPs = 2,
        [Description("IPs with Asset")] IPsWithAsset = 3,
        [Description("IPs without Asset")] IPsWithoutAsset = 4,
    }
}
