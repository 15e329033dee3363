/*
 * Backs the root layout with an empty constructor apart from logging, and a plain Message
 * auto-property that raises no change notifications.
 */
using Microsoft.Practices.Prism.Mvvm;
using TORBEBEX.ApplicationLogger;

namespace TORBEBEX.LayoutRootModule.ViewModels
{
    public class RootLayoutUserControlViewModel : BindableBase
    {
        public RootLayoutUserControlViewModel()
        {
            TorbebexLogger.GetLogger.Debug("Method: RootLayoutUserControlViewModel - Started");
            TorbebexLogger.GetLogger.Debug("Method: RootLayoutUserControlViewModel - Finished");
        }

        public string Message { get; set; }
    }
}
