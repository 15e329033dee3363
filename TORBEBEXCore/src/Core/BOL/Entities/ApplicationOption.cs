namespace TORBEBEX.Core.BOL.Entities
{
    /// <summary>
    /// The scanning options; one row is stored.
    /// </summary>
    public class ApplicationOption : IEntity
    {
        public long Id { get; set; }
        public string ApplicationPath { get; set; }
        public int ComputerThreads { get; set; }
        public int IpThreads { get; set; }
        public bool IsEnableScanLoggin { get; set; }
        /// <summary>
        /// When true and ApplicationPath is not blank, the Nmap rule runs ApplicationPath instead
        /// of searching PATH.
        /// </summary>
        public bool IsUseNMapApplicationWithoutInstaller { get; set; }
        public string AuthorName { get; set; }
    }
}
