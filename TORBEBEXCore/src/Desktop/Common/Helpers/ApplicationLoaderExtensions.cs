namespace TORBEBEX.Desktop.Common.Helpers
{
    /// <summary>
    /// Turns the application loader's results into what the screens show.
    /// </summary>
    public static class ApplicationLoaderExtensions
    {
        /// <summary>
        /// The version as the splash shows it.
        /// </summary>
        public static string ToUiApplicationVersion(this string version)
        {
            return $"Version {version}";
        }
    }
}
