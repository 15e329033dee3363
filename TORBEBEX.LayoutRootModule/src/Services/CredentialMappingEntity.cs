using System;
using System.Collections.Generic;
using TORBEBEX.LayoutRootModule.ViewModels;

namespace TORBEBEX.LayoutRootModule.Services
{
    /// <summary>
    /// Holds the choices for the credential mapping dialog. The Selected names must match a Name in
    /// the matching list for the selection to show.
    /// </summary>
    public class CredentialMappingEntity
    {
        #region Properties
        /// <summary>
        /// Mapping Id
        /// </summary>
        public Int64 MappingId { get; set; }
        /// <summary>
        /// List Credential mapping types
        /// </summary>
        public List<MappingEntitty> CredentialMappingTypes { get; set; }
        /// <summary>
        /// List Credential mapping domains
        /// </summary>
        public List<MappingEntitty> CredentialMappingDomains { get; set; }
        /// <summary>
        /// Selected mapping type
        /// </summary>
        public String SelectedMappingTypeName { get; set; }
        /// <summary>
        /// Selected mapping domain
        /// </summary>
        public String SelectedDomainName { get; set; }
        #endregion
    }
}
