/*
 * Persists and acts on the scanning-method settings for three discovery types: Active Directory
 * domains, workgroups and IP ranges. Each type is stored as ScanningMethod rows in DataAccess,
 * told apart by DiscoveryType, and OU filters live in their own table. The update methods map UI
 * models onto those rows, creating or updating as needed, and map new rows to the global
 * credential. The remove methods clear credential mappings before deleting. The scan methods
 * record a metric, publish a running-state event and then start discovery for one type.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Practices.ObjectBuilder2;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.BOL.Managers;
using TORBEBEX.Core.DAL;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using ServiceStack.Text;

namespace TORBEBEX.OptionsScanningMethodsModule.Services
{
    /// <summary>
    /// Implementation of <see cref="IOptionsScanMethodsService"/>
    /// </summary>
    public class OptionsScanMethodsService : IOptionsScanMethodsService
    {
      
        /// <summary>
        /// Return the scanning method data
        /// </summary>
        /// <returns><see cref="ScanningMethod"/></returns>
        public ScanningMethod GetScanningMethodData()
        {
            // Each call builds a fresh ScanningMethod, whose constructor reads every stored
            // scanning method and OU filter, so the result reflects the database at the moment of
            // the call.
            TorbebexLogger.GetLogger.Debug("Method: GetScanningMethodData Called");
            return new ScanningMethod();
        }

        /// <summary>
        /// Scan all enabled domains
        /// </summary>
        public void ScanAllEnabledDomains()
        {
            TorbebexLogger.GetLogger.Debug("Method: ScanAllEnabledDomains Called");
            // Every domain scan request is counted, whether or not any domain rows are enabled.
            MetricsCollectionManager.EventOccured(MetricsEvent.AdDomainScanned);
            // The running-state event is published before discovery is started, so subscribers see
            // IsRunning as true from that point.
            CurrentApplication.EventSystem.Publish(new ScanProcessStateEvent {IsRunning = true, ProcessMessage = "Domains scanning..." });
            CurrentApplication.NetworkExplorer.DiscoveryManager.DiscoverMethodsByType(DiscoveryType.AdDomainRange);
        }

        /// <summary>
        /// Scan all enabled workgroups
        /// </summary>
        public void ScanAllEnabledWorkgroups()
        {
            // Same sequence as domain scanning (metric, running event, discovery), here for
            // WorkGroup rows.
            TorbebexLogger.GetLogger.Debug("Method: ScanAllEnabledWorkgroups Called");
            MetricsCollectionManager.EventOccured(MetricsEvent.WorkgroupScanned);
            CurrentApplication.EventSystem.Publish(new ScanProcessStateEvent { IsRunning = true, ProcessMessage = "Workgroup scanning..." });
            CurrentApplication.NetworkExplorer.DiscoveryManager.DiscoverMethodsByType(DiscoveryType.WorkGroup);
        }

        /// <summary>
        /// Update is enable workgroup scanning
        /// </summary>
        /// <param name="enabled">bool</param>
        /// <returns>bool result</returns>
        public bool UpdateEnableWorkgroupScanning(bool enabled)
        {
            TorbebexLogger.GetLogger.Debug("Method: UpdateEnableWorkgroupScanning Called");
            TorbebexLogger.GetLogger.Trace("Method: UpdateEnableWorkgroupScanning Parameter {0}", enabled.ToString());
            // Sets Enabled on every stored WorkGroup row; UpdateEnable describes how failures are
            // reported.
            return UpdateEnable(DiscoveryType.WorkGroup, enabled);
        }

        /// <summary>
        /// Workgroup Update Row
        /// </summary>
        /// <param name="entity">Workgroup</param>
        /// <returns>bool result</returns>
        public bool WorkgroupUpdateRow(Workgroup entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: WorkgroupUpdateRow Called");
            TorbebexLogger.GetLogger.Trace("Method: WorkgroupUpdateRow Parameter {0}", entity.Dump());
            // The workgroup name fills both Target and Description.
            var dbEntity = new TORBEBEX.Core.BOL.Entities.ScanningMethod
            {
                DiscoveryType = DiscoveryType.WorkGroup,
                CreateDate = DateTime.Now,
                Id = entity.Id,
                Target = entity.Name,
                Enabled = entity.IsEnabled,
                Description = entity.Name
            };

            // An existing row needs both a positive id and a matching stored record; an id that is
            // positive but no longer found falls through to Create.
            if (entity.Id > 0 && DataAccess.ScanningMethods.ReadById(entity.Id) != null)
            {
                return DataAccess.ScanningMethods.Update(dbEntity);
            }

            var id = DataAccess.ScanningMethods.Create(dbEntity);
            // Only newly created rows are mapped to the global credential; the update path makes
            // no mapping call.
            CurrentApplication.MapToGlobalCredential(id);
            // Writes the new id back into the caller's Workgroup, so a later save of the same
            // object takes the update path; a non-positive id from Create gives false.
            return (entity.Id = id) > 0;
        }

        /// <summary>
        /// Workgroup Remove
        /// </summary>
        /// <param name="entity">Workgroup</param>
        /// <returns>bool result</returns>
        public bool WorkgroupRemove(Workgroup entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: WorkgroupRemove Called");
            TorbebexLogger.GetLogger.Trace("Method: WorkgroupRemove Parameter {0}", entity.Dump());
            // Credential mappings for the method are deleted first, then the method row itself;
            // the returned value reflects only the second delete.
            DataAccess.MapScanningMethodSensitives.DeleteByScanningMethodId(entity.Id);
            return DataAccess.ScanningMethods.Delete(entity.Id);
        }

        /// <summary>
        /// Scan all enabled Ip addresses
        /// </summary>
        public void ScanAllEnabledIpAddresses()
        {
            TorbebexLogger.GetLogger.Debug("Method: ScanAllEnabledIpAddresses Called");
            MetricsCollectionManager.EventOccured(MetricsEvent.IpRangeScanned);
            CurrentApplication.EventSystem.Publish(new ScanProcessStateEvent { IsRunning = true, ProcessMessage = "Discovering started..." });
            // Uses the same metric, event and discovery sequence as the other scans, for IpRange
            // rows.
            CurrentApplication.NetworkExplorer.DiscoveryManager.DiscoverMethodsByType(DiscoveryType.IpRange);
        }

        /// <summary>
        /// Update is enable ip address scanning
        /// </summary>
        /// <param name="enabled">bool</param>
        /// <returns>bool result</returns>
        public bool UpdateEnableIpAddressScanning(bool enabled)
        {
            TorbebexLogger.GetLogger.Debug("Method: UpdateEnableIpAddressScanning Called");
            TorbebexLogger.GetLogger.Trace("Method: UpdateEnableIpAddressScanning Parameter {0}", enabled.ToString());
            return UpdateEnable(DiscoveryType.IpRange, enabled);
        }

        /// <summary>
        /// Ip Address Update Row
        /// </summary>
        /// <param name="entity">Ip Address Range</param>
        /// <returns>new id</returns>
        public long IpAddressUpdateRow(IpAddressRange entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: IpAddressUpdateRow Called");
            TorbebexLogger.GetLogger.Trace("Method: IpAddressUpdateRow Parameter {0}", entity.Dump());
            var dbEntity = new TORBEBEX.Core.BOL.Entities.ScanningMethod
            {
                DiscoveryType = DiscoveryType.IpRange,
                CreateDate = DateTime.Now,
                Id = entity.Id,
                Target = $"{entity.StartIp}-{entity.EndIp}",
                IsNoPing = !entity.IsPingEnable,
                IsNoWindows = !entity.IsWindowsEnable,
                TimeOut = entity.Timeout,
                Enabled = entity.IsEnabled,
                Description = entity.Description
            };

            var builder = new StringBuilder();
            // Tests the copied description; a null or whitespace one gets the generated prefix
            // before the original text is appended.
            if (string.IsNullOrWhiteSpace(dbEntity.Description))
            {
                builder.Append($"Ip range {entity.StartIp}-{entity.EndIp}");
            }
            builder.Append(entity.Description);

            // A blank description is stored as "Ip range start-end"; any other is stored as given.
            dbEntity.Description = builder.ToString();

            if (entity.Id > 0 && DataAccess.ScanningMethods.ReadById(entity.Id) != null)
            {
                DataAccess.ScanningMethods.Update(dbEntity);
                // Unlike the workgroup and domain variants this returns an id instead of a bool,
                // and the update result is not checked, so an existing row always yields
                // entity.Id.
                return entity.Id;
            }

            var id = DataAccess.ScanningMethods.Create(dbEntity);
            CurrentApplication.MapToGlobalCredential(id);
            // The new id is returned but not written back into entity.Id; the caller must store it
            // to update this row later.
            return id;
        }

        /// <summary>
        /// Ip Address Remove
        /// </summary>
        /// <param name="entity">Ip Address Range</param>
        /// <returns></returns>
        public bool IpAddressRemove(IpAddressRange entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: IpAddressRemove Called");
            TorbebexLogger.GetLogger.Trace("Method: IpAddressRemove Parameter {0}", entity.Dump());
            DataAccess.MapScanningMethodSensitives.DeleteByScanningMethodId(entity.Id);
            return DataAccess.ScanningMethods.Delete(entity.Id);
        }

        /// <summary>
        /// Active Directory Domain update
        /// </summary>
        /// <param name="entity">ActiveDirectoryInformation</param>
        /// <returns>bool result</returns>
        public bool ActiveDirectoryDomainUpdate(ActiveDirectoryInformation entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: ActiveDirectoryDomainUpdate Called");
            TorbebexLogger.GetLogger.Trace("Method: ActiveDirectoryDomainUpdate Parameter {0}", entity.Dump());
            var dbEntity = new TORBEBEX.Core.BOL.Entities.ScanningMethod
            {
                DiscoveryType = DiscoveryType.AdDomainRange,
                CreateDate = DateTime.Now,
                Id = entity.Id,
                Target = !string.IsNullOrEmpty(entity.DnsName)? entity.DnsName : entity.NetBiosName,
                Enabled = entity.IsEnabled,
                Description = !string.IsNullOrEmpty(entity.DnsName) ? entity.DnsName : entity.NetBiosName
            };

            // Uses the same existence check, create path, credential mapping and id write-back as
            // WorkgroupUpdateRow.
            if (entity.Id > 0 && DataAccess.ScanningMethods.ReadById(entity.Id) != null)
            {
                return DataAccess.ScanningMethods.Update(dbEntity);
            }

            var id = DataAccess.ScanningMethods.Create(dbEntity);
            CurrentApplication.MapToGlobalCredential(id);
            return (entity.Id = id) > 0;
        }

        /// <summary>
        /// Active Directory Domain Update Ou Filter
        /// </summary>
        /// <param name="entity">ActiveDirectoryOuFilter</param>
        public void ActiveDirectoryDomainUpdateOuFilter(ActiveDirectoryOuFilter entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: ActiveDirectoryDomainUpdateOuFilter Called");
            TorbebexLogger.GetLogger.Trace("Method: ActiveDirectoryDomainUpdateOuFilter Parameter {0}", entity.Dump());
            var dbEntity = new OuFilter
            {
                Id = entity.Id,
                Name = entity.FilterName,
                IsEnabled = entity.IsEnabled
            };

            // Unlike scanning methods, any positive id is treated as existing without being read
            // first; only a zero or negative id creates a row, and its new id is written back into
            // the caller's filter.
            if (dbEntity.Id > 0)
            {
                DataAccess.OuFilters.Update(dbEntity);
                return;
            }

            entity.Id = DataAccess.OuFilters.Create(dbEntity);
        }

        /// <summary>
        /// Active Directory Domain Remove Ou Filter
        /// </summary>
        /// <param name="entity">ActiveDirectoryOuFilter</param>
        public void ActiveDirectoryDomainRemoveOuFilter(ActiveDirectoryOuFilter entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: ActiveDirectoryDomainRemoveOuFilter Called");
            TorbebexLogger.GetLogger.Trace("Method: ActiveDirectoryDomainRemoveOuFilter Parameter {0}", entity.Dump());
            // No mapping delete precedes this, unlike the scanning-method removals, and the delete
            // result is not returned.
            DataAccess.OuFilters.Delete(entity.Id);
        }

        /// <summary>
        /// Active Directory Domain Remove
        /// </summary>
        /// <param name="entity">ActiveDirectoryInformation</param>
        /// <returns>bool result</returns>
        public bool ActiveDirectoryDomainRemove(ActiveDirectoryInformation entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: ActiveDirectoryDomainRemove Called");
            TorbebexLogger.GetLogger.Trace("Method: ActiveDirectoryDomainRemove Parameter {0}", entity.Dump());
            // As in the other removals, mappings go first and only the method delete decides the
            // result.
            DataAccess.MapScanningMethodSensitives.DeleteByScanningMethodId(entity.Id);
            return DataAccess.ScanningMethods.Delete(entity.Id);
        }

        /// <summary>
        /// Update active directory scanning
        /// </summary>
        /// <param name="enable">bool</param>
        /// <returns>bool result</returns>
        public bool UpdateEnableActiveDirectory(bool enable)
        {
            TorbebexLogger.GetLogger.Debug("Method: UpdateEnableActiveDirectory Called");
            TorbebexLogger.GetLogger.Debug("Method: UpdateEnableActiveDirectory Parameter {0}", enable.ToString());
            return UpdateEnable(DiscoveryType.AdDomainRange, enable);
        }

        /// <summary>
        /// Update enable by discovery type
        /// </summary>
        /// <param name="type">DiscoveryType</param>
        /// <param name="enabled">bool</param>
        /// <returns>bool result</returns>
        private bool UpdateEnable(DiscoveryType type, bool enabled)
        {
            TorbebexLogger.GetLogger.Debug("Method: UpdateEnable Called");
            TorbebexLogger.GetLogger.Debug("Method: UpdateEnable Parameter {0}, {1}", type.Dump(), enabled.ToString());
            var result = true;
            // Every stored method of the given type gets the same Enabled value, and the loop
            // keeps going after a failed Update.
            DataAccess.ScanningMethods.ReadAll().Where(m => m.DiscoveryType == type).ForEach(m =>
            {
                m.Enabled = enabled;
                if (!DataAccess.ScanningMethods.Update(m))
                {
                    // One failure makes the whole call return false even if other rows were saved;
                    // with no rows of this type, result stays true.
                    result = false;
                }
            });

            return result;
        }
    }
}
