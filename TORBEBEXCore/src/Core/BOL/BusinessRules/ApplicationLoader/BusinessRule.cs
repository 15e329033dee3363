namespace TORBEBEX.Core.BOL.BusinessRules.ApplicationLoader
{
    /// <summary>
    /// A start-up rule that the application loader runs. The texts describe the rule to the user:
    /// the splash shows StartMessage while it runs and SuccessMessage or ErrorMessage after; the
    /// first-run dialog and the status bar show a failed rule's title, details, link and error.
    /// </summary>
    public abstract class BusinessRule
    {
        #region Properties

        public string ApplicationTitle { get; protected set; }

        public string DetailInformationMessage { get; protected set; }

        public string DownloadLink { get; protected set; }

        public string ErrorMessage { get; protected set; }

        public string StartMessage { get; protected set; }

        public string SuccessMessage { get; protected set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Checks the rule; false when it fails.
        /// </summary>
        public abstract bool Validate();

        #endregion
    }
}
