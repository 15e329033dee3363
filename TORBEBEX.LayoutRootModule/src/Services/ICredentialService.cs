namespace TORBEBEX.LayoutRootModule.Services
{
    #region using
    using Desktop.Common.CustomEvents;
    using TORBEBEX.LayoutRootModule.ViewModels;
    using System.Collections.Generic;
    #endregion

    /// <summary>
    ///  The CredentialService interface.
    /// </summary>
    public interface ICredentialService
    {
        /// <summary>
        /// Takes a mapping row id (the mappings grid row being edited), or 0 for a new mapping.
        /// </summary>
        CredentialMappingEntity GetCredentialMappingEntity(long mappingTypeId);

        /// <summary>
        ///  Add to many relationships between two entities.
        /// </summary>
        /// <param name="methodId"></param>
        /// <param name="listSelectedCredentials"></param>
        void AddCredentialsToScanningMethod(long methodId, List<long> listSelectedCredentials);

        /// <summary>
        ///  Add to many relationships between two entities.
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="listSelectedCredentials"></param>
        void AddCredentialsToMapping(long entityId, List<long> listSelectedCredentials);

        /// <summary>
        /// Only a method id is passed, so which credentials are attached depends on the
        /// implementation.
        /// </summary>
        void AddScanningMethodCredentialMapping(long scanningMethodId);

        /// <summary>
        /// Moves the mapping of that row id (every link of its scanning method) to another
        /// scanning method.
        /// </summary>
        void UpdateScanningMethodCredentialMapping(long mappingId, long scanningMethodId);

        List<MappingEntitty> GetScanningMethodsByDiscoveryType(long mappingTypeId);

        CredentialEntity GetCredentialEntity(long entityId);

        /// <summary>
        /// The password travels as a plain string, which stays in memory until it is collected.
        /// </summary>
        void SetCredentialEntity(long entityId, string userTypeName, string userName, string userLogin, string userPassword);

        /// <summary>
        ///  Validates that the Sensitive target parameter
        /// </summary>
        /// <param name="target"></param>
        /// <param name="entityId"></param>
        /// <returns></returns>
        bool ValidateSensitiveTarget(string target, long entityId);

        /// <summary>
        ///  Get All cradentials for the specific credential type
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="credentialConfigurationType"></param>
        /// <returns></returns>
        List<Credential> GetCredentials(long entityId, CredentialConfigurationType credentialConfigurationType);
    }
}
