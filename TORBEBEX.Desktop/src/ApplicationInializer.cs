/*
 * Runs the startup load while reporting to a splash window, then stores the outcome in shared
 * application state. Initialize creates a loader, shows its short version on the splash, and
 * routes the loader's start and finish events to the splash setters before calling IsValid.
 * Afterwards it publishes the loader, a mode derived from its errors and its update flag on
 * CurrentApplication, where the bootstrapper reads them later.
 */
using System;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.BusinessRules.ApplicationLoader;
using TORBEBEX.Core.BOL.Loader;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.Helpers;
using ServiceStack.Text;

namespace TORBEBEX.Desktop
{
    public class ApplicationInializer
    {
        public void Initialize(Splash splash)
        {
            TorbebexLogger.GetLogger.Debug("Method: Initialize - Started");

            var loader = new ApplicationLoader();
            splash.SetApplicationVersion(loader.GetApplicationVersionShort().ToUiApplicationVersion());
            loader.OnStartProcessing += splash.SetProgressMessage;
            // Progress is applied on every finish event, and the message goes to the progress line
            // on success and to the error line on failure.
            loader.OnFinishProcessing += (operationResult, message,progress) =>
                                         {
                                             TorbebexLogger.GetLogger.Info("Delegate: OnFinishProcessing - Started");
                                             TorbebexLogger.GetLogger.Trace("Delegate: OnFinishProcessing - Parameters: {0}", new {operationResult, message, progress}.Dump());

                                             splash.SetProgress(progress);

                                             if (operationResult)
                                             {
                                                 splash.SetProgressMessage(message);
                                             }
                                             else
                                             {
                                                 splash.SetErrorMessage(message);
                                             }

                                             TorbebexLogger.GetLogger.Info("Delegate: OnFinishProcessing - Finished");
                                         };
            // Handlers are attached before this call so that any event the loader raises while it
            // runs reaches the splash.
            loader.IsValid();

            CurrentApplication.Loader = loader;
            CurrentApplication.Mode = loader.Errors.ToApplicationMode<BusinessRule>();
            CurrentApplication.NeedsUpdate = loader.NeedUpdate;

            TorbebexLogger.GetLogger.Debug("Method: Initialize - Finished");
        }
    }
}
