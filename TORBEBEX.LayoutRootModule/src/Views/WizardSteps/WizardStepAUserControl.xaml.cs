/*
 * Code-behind for a wizard step view whose container is assigned from outside. The DateTimeHelper
 * getter asks that container on every read and returns null until UnityContainer has been set.
 */
namespace TORBEBEX.LayoutRootModule.Views.WizardSteps
{
    using System.Windows;
    using System.Windows.Controls;
    using Unity;
    using TORBEBEX.ApplicationLogger;
    using TORBEBEX.Core.Helpers;

    /// <summary>
    /// Interaction logic for WizardStepAUserControl.xaml
    /// </summary>
    public partial class WizardStepAUserControl : UserControl
    {
        public WizardStepAUserControl()
        {
            InitializeComponent();
        }

        public IUnityContainer UnityContainer { get; set; }

        public IDateTimeHelper DateTimeHelper
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: DateTimeHelper - Started");
                return UnityContainer?.Resolve<IDateTimeHelper>();
            }
        }
    }
}
