namespace TORBEBEX.Desktop.Common.CustomEvents
{
    /// <summary>
    /// State of a scanning step (nmap, WMI) for one host.
    /// </summary>
    public enum ExternalToolStatusType
    {
        NotSet = 0,
        NotExecute,
        Reported,
        Done
    }
}
