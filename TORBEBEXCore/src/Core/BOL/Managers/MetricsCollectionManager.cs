using System;
using System.Configuration;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ServiceStack.Text;
using TORBEBEX.ApplicationLogger;

namespace TORBEBEX.Core.BOL.Managers
{
    /// <summary>
    /// Sends usage events, and the feedback text, to the metrics service named by the app setting
    /// MetricsServiceUrl.
    /// </summary>
    public static class MetricsCollectionManager
    {
        #region Fields

        private const string MetricsServiceUrlKey = "MetricsServiceUrl";
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private static string _serviceUrl;

        #endregion

        #region Properties

        /// <summary>
        /// The metrics service: the app setting MetricsServiceUrl, unless another URL is set here.
        /// </summary>
        public static string ServiceUrl
        {
            get { return _serviceUrl ?? ConfigurationManager.AppSettings[MetricsServiceUrlKey]; }
            set { _serviceUrl = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Posts the event and its data as JSON. The task is true when the service accepts it and
        /// false when it refuses it or can't be reached, or no service is set; it never faults. Its
        /// continuations don't return to the caller's context, so a caller may wait on it.
        /// </summary>
        public static async Task<bool> EventOccured(MetricsEvent metricsEvent, string data = null)
        {
            TorbebexLogger.GetLogger.Debug("Method: EventOccured - Started");
            TorbebexLogger.GetLogger.Trace("Method: EventOccured - Parameters: {0}", metricsEvent.Dump());

            var url = ServiceUrl;
            if (string.IsNullOrWhiteSpace(url))
            {
                TorbebexLogger.GetLogger.Warn("Method: EventOccured - The app setting {0} is not set", MetricsServiceUrlKey);
                return false;
            }

            try
            {
                var body = JsonSerializer.SerializeToString(new { Event = metricsEvent.ToString(), Data = data });
                using (var content = new StringContent(body, Encoding.UTF8, "application/json"))
                using (var response = await Client.PostAsync(url, content).ConfigureAwait(false))
                {
                    TorbebexLogger.GetLogger.Debug("Method: EventOccured - Finished: {0}", response.StatusCode);
                    return response.IsSuccessStatusCode;
                }
            }
            catch (Exception e)
            {
                TorbebexLogger.GetLogger.Warn(e, "Method: EventOccured - The metrics service could not be reached");
                return false;
            }
        }

        #endregion
    }
}
