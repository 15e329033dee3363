/*
 * A plain data holder for the scanning options, passed between OptionService and the scanning
 * options view model; it has no logic of its own.
 */
namespace TORBEBEX.OptionsModule.Services
{
    public class OptionItem
    {
        public string ApplicationPath { get; set; }
        public int ComputerThreads { get; set; }
        public int IpThreads { get; set; }
        public bool IsEnableScanLoggin { get; set; }
        public bool IsUseNMapApplicationWithoutInstaller { get; set; }
        public string NmapApplicationPath { get; set; }
        public string AuthorName { get; set; }
    }
}
