using System;
using System.Collections.Generic;
using System.Reflection;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.BusinessRules.ApplicationLoader;

namespace TORBEBEX.Core.BOL.Loader
{
    /// <summary>
    /// Runs the start-up rules and tells the splash how far it got.
    /// </summary>
    public class ApplicationLoader : ApplicationLoaderObject
    {
        #region Events

        /// <summary>
        /// Raised before each rule, with the rule's start message.
        /// </summary>
        public event Action<string> OnStartProcessing;

        /// <summary>
        /// Raised after each rule: its result, its message and the progress so far (0 to 100).
        /// </summary>
        public event Action<bool, string, double> OnFinishProcessing;

        #endregion

        #region Properties

        /// <summary>
        /// True when the update service names a newer version than this program's.
        /// </summary>
        public bool NeedUpdate { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// This program's version as major.minor.build.
        /// </summary>
        public string GetApplicationVersionShort()
        {
            return GetApplicationVersion().ToString(3);
        }

        /// <summary>
        /// Runs the rules one by one and keeps the failed ones in Errors; a rule that throws has
        /// failed. True when none failed.
        /// </summary>
        public bool IsValid()
        {
            TorbebexLogger.GetLogger.Debug("Method: IsValid - Started");

            var updateRule = new LoaderUpdateRule(GetApplicationVersion());
            var rules = new BusinessRule[] { new LoaderConfigurationRule(), new LoaderNMapRule(), updateRule };
            var errors = new List<BusinessRule>();

            for (var i = 0; i < rules.Length; i++)
            {
                var rule = rules[i];
                OnStartProcessing?.Invoke(rule.StartMessage);

                bool result;
                try
                {
                    result = rule.Validate();
                }
                catch (Exception e)
                {
                    TorbebexLogger.GetLogger.Error(e, "Method: IsValid - The rule {0} failed", rule.GetType().Name);
                    result = false;
                }

                if (!result)
                {
                    errors.Add(rule);
                }

                OnFinishProcessing?.Invoke(result, result ? rule.SuccessMessage : rule.ErrorMessage, 100.0 * (i + 1) / rules.Length);
            }

            Errors = errors;
            NeedUpdate = updateRule.NeedUpdate;

            TorbebexLogger.GetLogger.Debug("Method: IsValid - Finished: {0} error(s)", errors.Count);
            return errors.Count == 0;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The version of the program that runs (the entry assembly), or of this library when
        /// there is none.
        /// </summary>
        private static Version GetApplicationVersion()
        {
            return (Assembly.GetEntryAssembly() ?? typeof(ApplicationLoader).Assembly).GetName().Version;
        }

        #endregion
    }
}
