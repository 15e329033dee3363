/*
 * Builds the WPF root layout from a Unity container, attaches each hosted modal dialog, the wizard
 * and the feedback forms to the LayoutRoot panel through SetParent, and hands the container on to
 * the wizard. Mouse wheel input on the root scroll viewer is replaced by a direct vertical offset
 * shift.
 */
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Unity;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Logger;
using TORBEBEX.Core.BOL.Logger.Repositories.EnterpriseLibraryRepository;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TORBEBEX.LayoutRootModule.Views
{
    public partial class RootLayoutUserControl : UserControl
    {
        public IUnityContainer UnityContainer { get; set; }

        public RootLayoutUserControl(IUnityContainer container)
        {
            TorbebexLogger.GetLogger.Debug("Method: RootLayoutUserControl - Started");
            UnityContainer = container;

            // The resolved ILogger must be a LoggerElRepository, or this cast throws before any
            // child control is built.
            var traceManager = new TraceManager(((LoggerElRepository)UnityContainer.Resolve<ILogger>()).LogWriter);

            InitializeComponent();
            // SetParent calls must follow InitializeComponent, which is what assigns these named
            // child controls.
            this.modalDialogUserControl.SetParent(this.LayoutRoot);
            this.modalDialogFirstRunUserControl.SetParent(this.LayoutRoot);
            this.modalDialogAddCredentialUserControl.SetParent(this.LayoutRoot);
            this.modalDialogCredentialMapping.SetParent(this.LayoutRoot);
            this.modalDialogCredential.SetParent(this.LayoutRoot);
            this.modalDialogUpdateControl.SetParent(LayoutRoot);
            this.wizardUserControl.SetParent(LayoutRoot);
            this.wizardUserControl.UnityContainer = UnityContainer;
            this.feedbackForm.SetParent(LayoutRoot);
            this.feedbackRetryForm.SetParent(LayoutRoot);
            feedbackSuccessForm.SetParent(LayoutRoot);
      
            TorbebexLogger.GetLogger.Debug("Method: RootLayoutUserControl - Finished");
        }

        private void RootLayoutUCScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollViewer = (ScrollViewer)sender;
            // Delta is positive when wheeling up, so a Delta of 120 at offset 300 moves the offset
            // to 180.
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            // Marking the event handled stops the default wheel scrolling from moving the viewer a
            // second time.
            e.Handled = true;
        }
    }
}
