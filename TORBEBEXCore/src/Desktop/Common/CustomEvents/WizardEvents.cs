namespace TORBEBEX.Desktop.Common.CustomEvents
{
    // The setup wizard: opening and closing it, its steps and its navigation buttons.

    public class WizardDialogEvent
    {
        public string Message { get; set; }
    }

    public class WizardDialogCloseEvent
    {
    }

    public class WizardStepSelectedEvent
    {
        /// <summary>
        /// The step is named by a string, so publisher and subscribers must use the same text.
        /// </summary>
        public string WizardStepType { get; set; }
    }

    public class WizardDisableNextButtonEvent
    {
        public bool IsEnabled { get; set; }
    }

    public class WizardValidateStepCEvent
    {
    }

    public class WizardFinishEvent
    {
        public bool IsVisible { get; set; }
    }

    public class WizardNavigationButtonsEvent
    {
        /// <summary>
        /// Which button was clicked; the Change event also says whether that button is enabled.
        /// </summary>
        public WizardNavigationButtonType ClickedButton { get; set; }
    }

    public class WizardNavigationButtonChangeEvent
    {
        public WizardNavigationButtonType ClickedButton { get; set; }
        public bool IsButtonEnabled { get; set; }
    }

    public class WizardNavigationButtonFinishEvent
    {
        public bool IsVisible { get; set; }
    }

    public class WizardCompleteEvent
    {
        public bool IsComplete { get; set; }
    }
}
