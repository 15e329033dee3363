namespace TORBEBEX.Desktop.Common
{
    /// <summary>
    /// What the start-up checks allow: everything, a part, or nothing until the program is set up.
    /// </summary>
    public enum ApplicationMode
    {
        FullMode,
        RestrictedMode,
        NoConfiguration
    }
}
