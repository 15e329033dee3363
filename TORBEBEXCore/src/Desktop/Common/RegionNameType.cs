namespace TORBEBEX.Desktop.Common
{
    /// <summary>
    /// The names of the shell's regions.
    /// </summary>
    public static class RegionNameType
    {
        /// <summary>
        /// Each value is its constant's own name; a view meets its host only when both use the same
        /// string.
        /// </summary>
        public const string RootLayout = "RootLayout";
        public const string MenuRegion = "MenuRegion";
        public const string MainRegion = "MainRegion";
        public const string StatusRegion = "StatusRegion";
        public const string OptionsRegion = "OptionsRegion";
        public const string OptionsScanQueue = "OptionsScanQueue";
        public const string OptionsScanDetails = "OptionsScanDetails";
        public const string ScanningMethods = "ScanningMethods";
        public const string OptionsCredentials = "OptionsCredentials";
    }
}
