using System;
using System.Configuration;
using System.Net.Http;
using TORBEBEX.ApplicationLogger;

namespace TORBEBEX.Core.BOL.BusinessRules.ApplicationLoader
{
    /// <summary>
    /// Asks the update service named by the app setting UpdateServiceUrl for the newest version
    /// (its answer is the version's text). The check never fails: when the service can't be
    /// reached or gives no version, there is no update.
    /// </summary>
    public class LoaderUpdateRule : BusinessRule
    {
        #region Fields

        private const string UpdateServiceUrlKey = "UpdateServiceUrl";
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private static string _serviceUrl;
        private readonly Version _currentVersion;

        #endregion

        #region Constructor

        public LoaderUpdateRule(Version currentVersion)
        {
            _currentVersion = currentVersion;
            ApplicationTitle = "Update";
            StartMessage = "Checking for updates...";
            SuccessMessage = "The application is up to date.";
        }

        #endregion

        #region Properties

        /// <summary>
        /// The update service: the app setting UpdateServiceUrl, unless another URL is set here.
        /// </summary>
        public static string ServiceUrl
        {
            get { return _serviceUrl ?? ConfigurationManager.AppSettings[UpdateServiceUrlKey]; }
            set { _serviceUrl = value; }
        }

        /// <summary>
        /// True when the service names a version newer than the current one.
        /// </summary>
        public bool NeedUpdate { get; private set; }

        #endregion

        #region Public Methods

        public override bool Validate()
        {
            TorbebexLogger.GetLogger.Debug("Method: Validate - Started");

            NeedUpdate = false;
            var url = ServiceUrl;
            if (string.IsNullOrWhiteSpace(url))
            {
                TorbebexLogger.GetLogger.Warn("Method: Validate - The app setting {0} is not set", UpdateServiceUrlKey);
                return true;
            }

            try
            {
                var answer = Client.GetStringAsync(url).ConfigureAwait(false).GetAwaiter().GetResult();
                if (Version.TryParse(answer.Trim(), out var newest) && newest > _currentVersion)
                {
                    NeedUpdate = true;
                    SuccessMessage = $"Version {newest} is available.";
                }
            }
            catch (Exception e)
            {
                TorbebexLogger.GetLogger.Warn(e, "Method: Validate - The update service could not be reached");
            }

            TorbebexLogger.GetLogger.Debug("Method: Validate - Finished: {0}", NeedUpdate);
            return true;
        }

        #endregion
    }
}
