namespace TORBEBEX.Desktop.Common
{
    /// <summary>
    /// Kind of the message dialog; it chooses the icon and whether Cancel shows.
    /// </summary>
    public enum ModalDialogType
    {
        Success,
        Informational,
        Error,
        Warning,
        Question,
        Ok,
        Exclamation
    }
}
