using System;
using CredentialManagement;
using TORBEBEX.ApplicationLogger;

namespace TORBEBEX.Core.BOL.Entities
{
    /// <summary>
    /// A stored credential. The row holds its name (Target) and kind; the login and password are
    /// kept in the credential store under the same Target.
    /// </summary>
    public class Sensitive : IEntity
    {
        public long Id { get; set; }
        public string Target { get; set; }
        public AccessType Type { get; set; }
        public DateTime CreateDate { get; set; }
        public bool IsActive { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Set by the wizard's "skip this step" check box.
        /// </summary>
        public static bool IsIgnoreStepCredentional { get; set; }

        /// <summary>
        /// Reads the credential store entry of the target, or null when there is none.
        /// </summary>
        public static Credential GetCredentials(string target)
        {
            TorbebexLogger.GetLogger.Debug("Method: GetCredentials - Started");

            var credential = new Credential { Target = target, Type = CredentialType.Generic };
            if (!credential.Load())
            {
                credential.Dispose();
                credential = null;
            }

            TorbebexLogger.GetLogger.Debug("Method: GetCredentials - Finished");
            return credential;
        }

        /// <summary>
        /// Writes the login and password to the credential store under this Target.
        /// </summary>
        public bool SaveCredentials(string login, string password)
        {
            TorbebexLogger.GetLogger.Debug("Method: SaveCredentials - Started");

            bool result;
            using (var credential = new Credential
            {
                Target = Target,
                Username = login,
                Password = password,
                Type = CredentialType.Generic
            })
            {
                result = credential.Save();
            }

            TorbebexLogger.GetLogger.Debug("Method: SaveCredentials - Finished");
            return result;
        }
    }
}
