namespace TORBEBEX.Desktop.Common
{
    /// <summary>
    /// The wizard's navigation buttons. The buttons send Previous where the wizard handles Back:
    /// the two names are one value.
    /// </summary>
    public enum WizardNavigationButtonType
    {
        Previous,
        Back = Previous,
        Next
    }
}
