namespace TORBEBEX.Desktop.Common
{
    /// <summary>
    /// The wizard's steps. Each value is the class name of the step's view, which the wizard builds
    /// from it.
    /// </summary>
    public static class WizardStepType
    {
        public const string StepA = "WizardStepAUserControl";
        public const string StepB = "WizardStepBUserControl";
        public const string StepC = "WizardStepCUserControl";
    }
}
