/*
 * Implements the screen's service on top of DataAccess. GetCredentialData returns a newly built
 * CredentialManager, which does the reading. The remove methods and MappingAdd return the data
 * layer's outcome as a bool.
 */
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.DAL;

namespace TORBEBEX.OptionsCredentialsModule.Services
{
    public class OptionsCredentialsService : IOptionsCredentialsService
    {
        public CredentialManager GetCredentialData()
        {
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(GetCredentialData)} - Started");

            return new CredentialManager();
        }

        public bool CredentialAdd(Credential credential)
        {
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(CredentialAdd)} - Started");

            return true;
        }

        public bool CredentialRemove(Credential credential)
        {
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(CredentialRemove)} - Started");

            // Deletes the sensitive record by its Id; CredentialRemover skips rows with Id 0
            // before calling this.
            return DataAccess.Sensitives.Delete(credential.Id);
        }

        public bool MappingAdd(Mapping mapping)
        {
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(MappingAdd)} - Started");

            // The value Create returns is written back as the mapping's Id, so the caller's object
            // carries it, and only a positive value counts as success.
            mapping.Id = DataAccess.MapScanningMethodSensitives.Create(new MapScanningMethodSensitive
            {
                Id = mapping.Id,
                ScanningMethodId = mapping.ScanningMethodId,
                SensitiveId = mapping.SensitiveId,
            });

            return mapping.Id > 0;
        }

        public bool MappingRemove(Mapping mapping)
        {
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(MappingRemove)} - Started");

            // Deletes every link for the scanning method, since one grid row represents the whole
            // group (mapping.Id is one of them); false when there was none.
            return DataAccess.MapScanningMethodSensitives.DeleteByScanningMethodId(mapping.ScanningMethodId);
        }
    }
}
