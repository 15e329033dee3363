namespace TORBEBEX.Desktop.Common.ValidationRules
{
    /// <summary>
    /// Patterns that the input checks use on a whole value.
    /// </summary>
    public static class RegExValidationRules
    {
        /// <summary>
        /// A whole IPv4 address: four dot-separated numbers 0-255, without leading zeros.
        /// </summary>
        public const string IpAddress = @"^(?:(?:25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)\.){3}(?:25[0-5]|2[0-4]\d|1\d\d|[1-9]?\d)$";
    }
}
