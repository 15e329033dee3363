namespace TORBEBEX.OptionsScanningMethodsModule.Services
{
    /// <summary>
    /// Workgroup model (class)
    /// </summary>
    public class Workgroup
    {
        /// <summary>
        /// Gets or sets id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Gets or sets Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets is enabled
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Workgroup"/> class.
        /// </summary>
        public Workgroup()
        {
            // New workgroups start with id 0, which the save method treats as not yet stored and
            // so creates a row for.
            Id = 0;
            Name = string.Empty;
            IsEnabled = false;
        }
    }
}
