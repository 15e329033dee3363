/*
 * Loads the data for both grids of the credentials screen in one pass. The constructor reads every
 * sensitive record and every scanning-method-to-sensitive link from DataAccess and turns them into
 * Credential and Mapping rows. Loading happens only in the constructor, so creating a new
 * CredentialManager is how current data is obtained, which is what
 * OptionsCredentialsService.GetCredentialData does. Mapping, the row type of the mapping grid, is
 * declared alongside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.DAL;

namespace TORBEBEX.OptionsCredentialsModule.Services
{
    public class CredentialManager
    {
        public List<Credential> Credentials { get; set; }
        public List<Mapping> Mappings { get; set; }

        public CredentialManager()
        {
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(CredentialManager)} - Started");

            Credentials = new List<Credential>();
            Mappings = new List<Mapping>();

            // Initialize assigns a new Mappings list, so the empty one set just above only remains
            // if loading throws.
            Initialize();

            TorbebexLogger.GetLogger.Debug($"Method: {nameof(CredentialManager)} - Finished");
        }

        private void Initialize()
        {
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(Initialize)} - Started");

            foreach (var sensitive in DataAccess.Sensitives.ReadAll())
            {
                var credentials = Sensitive.GetCredentials(sensitive.Target);
                // Records with no credentials found for their target are left out, so Credentials
                // can hold fewer rows than there are stored records.
                if (credentials == null) continue;

                Credentials.Add(new Credential
                {
                    Id = sensitive.Id,
                    Type = sensitive.Type.ToString(),
                    Login = credentials.Username,
                    Name = sensitive.Target,
                    IsActive = sensitive.IsActive
                });
            }

            var data = DataAccess.MapScanningMethodSensitives.ReadAll();

            // One row per scanning method: links (Id 7, method 3, sensitive A) and (Id 8, method
            // 3, sensitive B) become one row with Id 7, method 3 and Credentials "A,B". Type is
            // empty when the method is missing or its DiscoveryType is not above zero.
            Mappings = data.GroupBy(s => s.ScanningMethodId)
                          .Select(group => new Mapping
                          {
                              Id = group.First().Id,
                              Type = group.First().ScanningMethod?.DiscoveryType > 0 ? group.First().ScanningMethod.DiscoveryType.ToString() : "",
                              MappedTo = group.First().ScanningMethod?.Target ?? "",
                              Credentials = GetCredentialsString(group),
                              IsActive = true,
                              ScanningMethodId = group.First().ScanningMethodId
                          })
                          .ToList();

            TorbebexLogger.GetLogger.Debug($"Method: {nameof(Initialize)} - Finished");
        }

        private string GetCredentialsString(IEnumerable<MapScanningMethodSensitive> group)
        {
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(GetCredentialsString)} - Started");

            // Links whose Sensitive is null are skipped, and when none remain the result is an
            // empty string.
            var data = group.Where(g => g.Sensitive != null).Select(g => g.Sensitive.Target).ToList();

            TorbebexLogger.GetLogger.Debug($"Method: {nameof(GetCredentialsString)} - Finished");

            return !data.Any() ? "" : string.Join(",", data);
        }
    }

    public class Mapping
    {
        public long Id { get; set; }
        public string Type { get; set; }
        public string MappedTo { get; set; }
        public string Credentials { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Read by OptionsCredentialsService.MappingAdd; rows built in Initialize leave it at 0,
        /// since one row can stand for several sensitives.
        /// </summary>
        public long SensitiveId { get; set; }
        public long ScanningMethodId { get; set; }
    }
}
