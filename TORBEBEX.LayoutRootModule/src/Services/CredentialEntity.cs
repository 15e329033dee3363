/*
 * Holds one credential as the edit form uses it: an id, a display name, a login, a password and a
 * user type name. The constructor starts every property at zero or an empty string.
 */
using System;
using TORBEBEX.ApplicationLogger;

namespace TORBEBEX.LayoutRootModule.Services
{
    /// <summary>
    /// Credential
    /// </summary>
    public class CredentialEntity
    {
        #region Proprities
        /// <summary>
        /// Credential Id
        /// </summary>
        public Int64 Id { get; set; }
        /// <summary>
        /// Credential Name
        /// </summary>
        public String Name { get; set; }
        /// <summary>
        /// User login
        /// </summary>
        public String Login { get; set; }
        /// <summary>
        /// User password
        /// </summary>
        public String Password { get; set; }
        /// <summary>
        /// User Type
        /// </summary>
        public String SelectedUserTypeName { get; set; }
        #endregion

        #region Constructor
        public CredentialEntity()
        {
            TorbebexLogger.GetLogger.Debug($"Method: CredentialEntity - Started");

            #region Responsibility: Initialize the class
            // A new instance reads 0 and empty strings, never null.
            Id = 0;
            Name = string.Empty;
            Login = string.Empty;
            // `GetCredentialEntity` sets only `Login`, `Name` and `SelectedUserTypeName` in its
            // object initializer, so the entities it returns keep an `Id` of 0 and an empty
            // `Password` from here.
            Password = string.Empty;
            SelectedUserTypeName = string.Empty;
            #endregion

            TorbebexLogger.GetLogger.Debug($"Method: CredentialEntity - Finished");
        }
        #endregion

    }
}
