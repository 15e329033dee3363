using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;

namespace TORBEBEX.Core.BOL.BusinessRules.ApplicationLoader
{
    /// <summary>
    /// Nmap must be there: the program that the stored options name when they say to use it
    /// (IsUseNMapApplicationWithoutInstaller), or else the one on the system path.
    /// </summary>
    public class LoaderNMapRule : BusinessRule
    {
        #region Fields

        private const int VersionTimeoutMilliseconds = 10000;
        private static readonly Regex NmapVersion = new Regex(@"^Nmap version (\S+)", RegexOptions.Multiline);

        #endregion

        #region Constructor

        public LoaderNMapRule()
        {
            ApplicationTitle = "Nmap";
            DetailInformationMessage = "Nmap is not installed, or the path in the scanning options does not point to it. " +
                                       "Install Nmap, or set its path in the scanning options.";
            DownloadLink = "https://nmap.org/download.html";
            ErrorMessage = "Nmap was not found: hosts are scanned without it.";
            StartMessage = "Looking for Nmap...";
            SuccessMessage = "Nmap found.";
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// True when the stored path, or else the one found on the system path, runs as nmap.
        /// </summary>
        public override bool Validate()
        {
            TorbebexLogger.GetLogger.Debug("Method: Validate - Started");

            var path = NmapPath();
            var result = path != null && Validate4NMAPPath(path);

            TorbebexLogger.GetLogger.Debug("Method: Validate - Finished: {0}", result);
            return result;
        }

        /// <summary>
        /// True when the file at path runs as nmap: asked for its version, it reports an Nmap
        /// version.
        /// </summary>
        public bool Validate4NMAPPath(string path)
        {
            TorbebexLogger.GetLogger.Debug("Method: Validate4NMAPPath - Started");
            TorbebexLogger.GetLogger.Trace("Method: Validate4NMAPPath - Parameters: {0}", path);

            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
            {
                TorbebexLogger.GetLogger.Debug("Method: Validate4NMAPPath - Finished: no such file");
                return false;
            }

            try
            {
                var startInfo = new ProcessStartInfo(path, "--version")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                };
                using (var process = Process.Start(startInfo))
                {
                    var output = process.StandardOutput.ReadToEndAsync();
                    if (!process.WaitForExit(VersionTimeoutMilliseconds))
                    {
                        process.Kill();
                        TorbebexLogger.GetLogger.Debug("Method: Validate4NMAPPath - Finished: no answer");
                        return false;
                    }

                    var match = NmapVersion.Match(output.Result);
                    TorbebexLogger.GetLogger.Debug("Method: Validate4NMAPPath - Finished: {0}", match.Success ? match.Groups[1].Value : "not nmap");
                    return match.Success;
                }
            }
            catch (Exception e)
            {
                TorbebexLogger.GetLogger.Warn(e, "Method: Validate4NMAPPath - The file could not be run");
                return false;
            }
        }

        /// <summary>
        /// The nmap that the stored options name when they say to use it directly, else the one
        /// found on the system path; null when there is none. The scan runs this one.
        /// </summary>
        internal static string NmapPath()
        {
            var option = CurrentApplication.ApplicationOption;
            return option.IsUseNMapApplicationWithoutInstaller && !string.IsNullOrWhiteSpace(option.ApplicationPath)
                       ? option.ApplicationPath
                       : FindOnSystemPath();
        }

        #endregion

        #region Private Methods

        private static string FindOnSystemPath()
        {
            var fileName = Environment.OSVersion.Platform == PlatformID.Win32NT ? "nmap.exe" : "nmap";
            return (Environment.GetEnvironmentVariable("PATH") ?? string.Empty)
                .Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries)
                .Select(folder => Path.Combine(folder.Trim('"'), fileName))
                .FirstOrDefault(File.Exists);
        }

        #endregion
    }
}
