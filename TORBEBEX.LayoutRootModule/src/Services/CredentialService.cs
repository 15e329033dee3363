using System;
using System.Collections.Generic;
using System.Linq;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.DAL;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.LayoutRootModule.ViewModels;
using ServiceStack.Text;
# pragma warning disable CS1591

namespace TORBEBEX.LayoutRootModule.Services
{
    /// <summary>
    /// Credential Methods to manager database
    /// </summary>
    public class CredentialService : ICredentialService
    {
        /// <summary>
        /// Method to get credentials joined with ConfigId selected
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="credentialConfigurationType"></param>
        /// <returns></returns>
        public List<Credential> GetCredentials(Int64 entityId, CredentialConfigurationType credentialConfigurationType)
        {
            TorbebexLogger.GetLogger.Debug($"Method: GetCredentials - Started");

            TorbebexLogger.GetLogger.Trace("Method: GetCredentials - Parameters {0}", new { entityId, credentialConfigurationType }.Dump());

            #region Responsibility: Get Mapping Scanning method Credentials
            // Mapping mode looks up links by a mapping-table id. Any other mode treats entityId as
            // a scanning method id.
            List<Int64> selectedIds = credentialConfigurationType == CredentialConfigurationType.Mapping
                ? DataAccess.Sensitives.ReadByMapScanningMethodSensitivesId(entityId).Select(s => s.Id).ToList()
                : DataAccess.Sensitives.ReadByScanningMethodId(entityId).Select(s => s.Id).ToList();
            #endregion 

            // Returns every stored credential, not only the linked ones. IsSelected marks the
            // linked ones. Contains is a list scan, so the cost is credentials times links.
            List<Credential> result = DataAccess.Sensitives.ReadAll().Select(s => new Credential()
            {
                Id = s.Id,
                Name = s.Target,
                AccessType = s.Type,
                IsSelected = selectedIds.Contains(s.Id)
            }).ToList();

            TorbebexLogger.GetLogger.Debug($"Method: GetCredentials - Finished");

            return result;
        }

        /// <summary>
        /// Method to get credential mapping entity
        /// </summary>
        /// <param name="mappingTypeId"></param>
        public CredentialMappingEntity GetCredentialMappingEntity(Int64 mappingTypeId)
        {
            TorbebexLogger.GetLogger.Debug($"Method: GetCredentialMappingEntity - Started");

            TorbebexLogger.GetLogger.Trace("Method: GetCredentialMappingEntity - Parameters {0}", mappingTypeId.Dump());


            #region Responsibility: Get credential mapping entity

            // A new mapping (id 0) starts on CIDR; an existing one (a mapping row id) starts on its
            // scanning method's type and target. The domain list and the selected type follow.
            ScanningMethod mappedMethod = DataAccess.MapScanningMethodSensitives.ReadById(mappingTypeId)?.ScanningMethod;
            DiscoveryType discoveryType = mappedMethod?.DiscoveryType ?? DiscoveryType.CIDR;

            List<MappingEntitty> credentialMappingDomains = DataAccess.ScanningMethods
                .ReadByDiscoveryType(discoveryType)
                .Select(m => new MappingEntitty() { Id = m.Id, Name = m.Target })
                .ToList();
            MappingEntitty firstDomain = credentialMappingDomains.FirstOrDefault();
            // Falls back to empty when there are no scanning methods of that type or the first one
            // has a blank target.
            string selectedDomainName = mappedMethod?.Target ?? (firstDomain != null && !string.IsNullOrWhiteSpace(firstDomain.Name) ? firstDomain.Name : string.Empty);

            var credentialMappingTypes = new List<MappingEntitty>()
            {
                GetDiscoveryTypeEntity(DiscoveryType.CIDR),
                GetDiscoveryTypeEntity(DiscoveryType.Range),
                GetDiscoveryTypeEntity(DiscoveryType.Fqdn)
            };

            foreach (var ct in credentialMappingTypes)
            {
                // Entity Ids are the enum's integer values, so this comparison picks the entry of
                // the initial type.
                if (ct.Id == (int)discoveryType) ct.IsSelected = true;
            }

            CredentialMappingEntity result = new CredentialMappingEntity()
            {
                CredentialMappingDomains = credentialMappingDomains,
                CredentialMappingTypes = credentialMappingTypes,
                MappingId = mappingTypeId,
                SelectedDomainName = selectedDomainName,
                SelectedMappingTypeName = discoveryType.ToString()
            };

            TorbebexLogger.GetLogger.Debug($"Method: GetCredentialMappingEntity - Finished");
            #endregion

            return result;
        }

        /// <summary>
        /// Method to add list of crential to mapping
        /// </summary>
        /// <param name="scanMethodId"></param>
        /// <param name="listSelectedCredentials"></param>
        public void AddCredentialsToScanningMethod(Int64 scanMethodId, List<Int64> listSelectedCredentials)
        {
            TorbebexLogger.GetLogger.Debug($"Method: AddCredentialsToScanningMethod - Started");

            TorbebexLogger.GetLogger.Trace("Method: AddCredentialsToScanningMethod - Parametes {0}", new { scanMethodId, listSelectedCredentials }.Dump());

            #region Responsibility: To  add credential to mapping

            //remove old mapping
            DataAccess.MapScanningMethodSensitives.DeleteByScanningMethodId(scanMethodId);

            //add mapping
            if (listSelectedCredentials.Any())
            {
                // Old links are deleted first, so the saved set matches the selection exactly. A
                // credential id that appears twice is mapped twice.
                listSelectedCredentials.ForEach(credId => DataAccess.Sensitives.MapScanningMethod(credId, scanMethodId));
            }
            else
            {
                // An empty selection still writes one row with credential id 0, so the scanning
                // method keeps a mapping record that stands for "no credential".
                DataAccess.Sensitives.MapScanningMethod(0, scanMethodId);
            }
            #endregion

            TorbebexLogger.GetLogger.Debug($"Method: AddCredentialsToScanningMethod - Finished");
        }

        /// <summary>
        /// Method to add list of crential to mapping
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="listSelectedCredentials"></param>
        public void AddCredentialsToMapping(Int64 entityId, List<Int64> listSelectedCredentials)
        {
            TorbebexLogger.GetLogger.Debug($"Method: AddCredentialsToMapping - Started");

            // Unlike AddCredentialsToScanningMethod, entityId here is a mapping-row id. The
            // scanning method id is read from that row, and ReadById returning null would throw.
            TorbebexLogger.GetLogger.Trace("Method: AddCredentialsToMapping - Parameters {0}", new { entityId, listSelectedCredentials }.Dump());


            #region Responsibility: To  define variables and remove old mapping
            //get scanning method id
            Int64 scanningMethodId = DataAccess.MapScanningMethodSensitives
                .ReadById(entityId)
                .ScanningMethodId;

            //remove old mapping
            DataAccess.MapScanningMethodSensitives.DeleteByScanningMethodId(scanningMethodId);
            #endregion  

            //add mapping
            if (listSelectedCredentials.Any())
            {
                listSelectedCredentials.ForEach(credId => DataAccess.Sensitives.MapScanningMethod(credId, scanningMethodId));
            }
            else
            {
                DataAccess.Sensitives.MapScanningMethod(0, scanningMethodId);
            }

            TorbebexLogger.GetLogger.Debug($"Method: AddCredentialsToMapping - Finished");

        }

        /// <summary>
        /// Method to add Scanning Method Credential Mapping
        /// </summary>
        /// <param name="scanningMethodId"></param>
        public void AddScanningMethodCredentialMapping(Int64 scanningMethodId)
        {
            TorbebexLogger.GetLogger.Debug($"Method: AddScanningMethodCredentialMapping - Started");

            TorbebexLogger.GetLogger.Trace("Method: AddScanningMethodCredentialMapping - Parameters {0}", scanningMethodId.Dump());

            #region 28/07/2021 - Responsibility: If Global Credential exists, will be defined as default for scanning method
            // A global credential, when present, becomes the default link. Without one, id 0 is
            // stored, matching the "no credential" row written above.
            Sensitive globalSensitive = CurrentApplication.GetGlobalSensitive();

            Int64 sensitiveId = 0;
            if (globalSensitive != null)
            {
                sensitiveId = globalSensitive.Id;
            }
            #endregion

            #region Responsibility: Map Scanning Method and credential
            // create default values
            var mScSensitive = new MapScanningMethodSensitive()
            {
                ScanningMethodId = scanningMethodId,
                SensitiveId = sensitiveId
            };
            #endregion

            DataAccess.MapScanningMethodSensitives.Create(mScSensitive);

            TorbebexLogger.GetLogger.Debug($"Method: AddScanningMethodCredentialMapping - Finished");

        }

        /// <summary>
        /// Method to move an existing mapping (the grid row of mappingId, i.e. every link of its
        /// scanning method) to another scanning method; the rows keep their ids and credentials.
        /// </summary>
        /// <param name="mappingId"></param>
        /// <param name="scanningMethodId"></param>
        public void UpdateScanningMethodCredentialMapping(Int64 mappingId, Int64 scanningMethodId)
        {
            TorbebexLogger.GetLogger.Debug($"Method: UpdateScanningMethodCredentialMapping - Started");

            TorbebexLogger.GetLogger.Trace("Method: UpdateScanningMethodCredentialMapping - Parameters {0}", new { mappingId, scanningMethodId }.Dump());

            var mapping = DataAccess.MapScanningMethodSensitives.ReadById(mappingId);
            if (mapping != null)
            {
                foreach (var link in DataAccess.MapScanningMethodSensitives.ReadAll().Where(m => m.ScanningMethodId == mapping.ScanningMethodId))
                {
                    link.ScanningMethodId = scanningMethodId;
                    DataAccess.MapScanningMethodSensitives.Update(link);
                }
            }

            TorbebexLogger.GetLogger.Debug($"Method: UpdateScanningMethodCredentialMapping - Finished");
        }

        /// <summary>
        /// Method to get scanning methods by discoveryTypeId
        /// </summary>
        /// <param name="discoveryTypeId"></param>
        /// <returns></returns>
        public List<MappingEntitty> GetScanningMethodsByDiscoveryType(Int64 discoveryTypeId)
        {
            TorbebexLogger.GetLogger.Debug($"Method: GetScanningMethodsByDiscoveryType - Started");

            TorbebexLogger.GetLogger.Trace("Method: GetScanningMethodsByDiscoveryType - Parameters {0}", discoveryTypeId.Dump());

            #region Responsibility: Get all scanning methods by discovery type

            // The id is narrowed to Int32 before the enum cast, so values outside the Int32 range
            // wrap.
            var result = DataAccess.ScanningMethods
                .ReadByDiscoveryType((DiscoveryType)(Int32)discoveryTypeId)
                .Select(s => new MappingEntitty()
                {
                    Id = s.Id,
                    Name = s.Target,
                    IsSelected = false
                }).ToList();

            var firstReg = result.FirstOrDefault();
            if (firstReg != null)
            {
                // Only the first method is preselected. An empty result stays empty with nothing
                // selected.
                firstReg.IsSelected = true;
            }

            #endregion

            TorbebexLogger.GetLogger.Debug($"Method: GetScanningMethodsByDiscoveryType - Finished");

            return result;

        }

        /// <summary>
        /// Method to get discovery type entity
        /// </summary>
        private MappingEntitty GetDiscoveryTypeEntity(DiscoveryType type, Boolean isSelected = false)
        {
            TorbebexLogger.GetLogger.Debug($"Method: GetDiscoveryTypeEntity - Started/Finished");

            TorbebexLogger.GetLogger.Trace("Method: GetDiscoveryTypeEntity - Parameters {0}", new { type, isSelected });

            return new MappingEntitty
            {
                Id = (int)type,
                Name = type.ToString(),
                IsSelected = isSelected
            };
        }

        /// <summary>
        /// ValidateSensitiveTarget 
        /// </summary>
        /// <param name="target"></param>
        /// <param name="entityId"></param>
        /// <returns></returns>
        public Boolean ValidateSensitiveTarget(String target, Int64 entityId)
        {
            TorbebexLogger.GetLogger.Debug($"Method: ValidateSensitiveTarget - Started");

            #region Responsibility: Validate existent same target

            // ReadByTarget ignores case, as the credential store does. Excluding entityId lets a
            // record keep its own name while it is being edited. Pass 0 for a new record.
            var duplicated = DataAccess.Sensitives.ReadByTarget(target)
                .Count(x => !x.Id.Equals(entityId));



            #endregion

            TorbebexLogger.GetLogger.Debug($"Method: ValidateSensitiveTarget - Finished");

            // return
            return duplicated <= 0;
        }

        /// <summary>
        /// GetCredentialEntity
        /// </summary>
        /// <param name="entityId"></param>
        /// <returns></returns>
        public CredentialEntity GetCredentialEntity(Int64 entityId)
        {
            TorbebexLogger.GetLogger.Debug($"Method: GetCredentialEntity - Started");

            TorbebexLogger.GetLogger.Trace("Method: GetCredentialEntity - Parameters {0}", entityId.Dump());

            #region Resposability: Get credential entity

            var entity = DataAccess.Sensitives.ReadById(entityId);

            if (entity == null) return null;

            // The login is read from the secure store by target name, not from the database row.
            // The password is never copied into the returned entity.
            var credential = Sensitive.GetCredentials(entity.Target);

            #endregion

            TorbebexLogger.GetLogger.Debug($"Method: GetCredentialEntity - Finished");

            // Id and Password stay at their constructor defaults, 0 and empty.
            return new CredentialEntity
            {
                Login = credential.Username,
                Name = credential.Target,
                SelectedUserTypeName = entity.Type.ToString()
            };
        }

        /// <summary>
        /// SetCredentialEntity
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="userTypeName"></param>
        /// <param name="name"></param>
        /// <param name="userLogin"></param>
        /// <param name="userPassword"></param>
        public void SetCredentialEntity(Int64 entityId, String userTypeName, String name, string userLogin, string userPassword)
        {
            TorbebexLogger.GetLogger.Debug($"Method: SetCredentialEntity - Started");

            // The password is left out of the logged parameters on purpose.
            TorbebexLogger.GetLogger.Debug("Method: SetCredentialEntity - Parameters {0}", new { entityId, userTypeName, name, userLogin }.Dump());

            #region Responsability: Set or Change credential entity

            Sensitive sensitive = DataAccess.Sensitives.ReadById(entityId);
            if (sensitive == null)
            {
                sensitive = new Sensitive { Target = name };
            }
            // An edit keeps the record's Id, so the mappings that point at it keep it too. The
            // secure store entry and the row are both keyed by the given name.
            sensitive.Target = name;

            if (sensitive.SaveCredentials(userLogin, userPassword))
            {
                AccessType accessType;

                // An unparsable type name leaves accessType at the enum's default value, with no
                // error.
                Enum.TryParse(userTypeName, out accessType);

                sensitive = new Sensitive
                {
                    Id = sensitive.Id,
                    Target = name,
                    CreateDate = DateTime.Now,
                    Description = $"{name} credential",
                    IsActive = true,
                    Type = accessType
                };
                if (sensitive.Id == 0) DataAccess.Sensitives.Create(sensitive); else DataAccess.Sensitives.Update(sensitive);
            }

            #endregion

            TorbebexLogger.GetLogger.Debug($"Method: SetCredentialEntity - Finished");

        }
    }

}
