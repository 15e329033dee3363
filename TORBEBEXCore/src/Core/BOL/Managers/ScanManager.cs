using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using CredentialManagement;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.BusinessRules.ApplicationLoader;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.DAL;
using TORBEBEX.Desktop.Common.CustomEvents;

namespace TORBEBEX.Core.BOL.Managers
{
    /// <summary>
    /// Scanning of the targets that answered: nmap, then WMI with the credentials mapped to the
    /// target's scanning method (unless the method says no Windows scan).
    /// </summary>
    public class ScanManager : QueueManager
    {
        #region Fields

        internal const string WmiStep = "WMI";

        /// <summary>
        /// A TCP scan of the 100 most common ports, without nmap's own ping (discovery did that).
        /// </summary>
        private const string NmapArguments = "-Pn -T4 -F ";

        private static readonly Regex OpenPort = new Regex(@"^(\d+/\w+)\s+open\s+(\S+)", RegexOptions.Multiline);

        #endregion

        #region Constructor

        internal ScanManager(NetworkExplorer networkExplorer) : base(networkExplorer)
        {
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// The credential store entries of the credentials mapped to the scanning method.
        /// </summary>
        internal static List<Credential> ReadCredentials(ScanningMethod scanningMethod)
        {
            return DataAccess.Sensitives.ReadByScanningMethodId(scanningMethod.Id)
                .Select(s => Sensitive.GetCredentials(s.Target))
                .Where(c => c != null)
                .ToList();
        }

        internal override bool Process(QueueTask task, int run, CancellationToken token)
        {
            RunNmap(task.Target, token);
            if (!task.ScanningMethod.IsNoWindows)
            {
                RunWmi(task, token);
            }
            return true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// nmap from the stored path when the options say to use that file directly, else the one
        /// on the system path. Its open ports go to the Nmap message, which ends with "- OK", and
        /// are the target's scanning issues.
        /// </summary>
        private void RunNmap(string target, CancellationToken token)
        {
            TorbebexLogger.GetLogger.Debug("Method: RunNmap - Started: {0}", target);

            var path = LoaderNMapRule.NmapPath() ?? "nmap";
            try
            {
                var startInfo = new ProcessStartInfo(path, NmapArguments + target)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                };
                string output;
                using (var process = System.Diagnostics.Process.Start(startInfo))
                using (token.Register(() => Kill(process)))
                {
                    var error = process.StandardError.ReadToEndAsync();
                    output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    token.ThrowIfCancellationRequested();
                    if (process.ExitCode != 0)
                    {
                        throw new InvalidOperationException($"exit code {process.ExitCode}: {error.Result.Trim()}");
                    }
                }

                var openPorts = OpenPort.Matches(output).Cast<Match>().Select(m => m.Groups[1].Value + " " + m.Groups[2].Value).ToList();
                NetworkExplorer.Publish(token, new ScanDetailsNotificationEvent
                {
                    Target = target,
                    NmapMessage = $"{DateTime.Now:HH:mm:ss.fff} Nmap: " +
                                  (openPorts.Count > 0 ? "open " + string.Join(", ", openPorts) : "no open port among the 100 most common") + " - OK",
                    NmapStatus = ExternalToolStatusType.Reported
                });
                // Each open port is an issue of the target, one point of its score.
                if (openPorts.Count > 0)
                {
                    NetworkExplorer.Publish(token, new UpdateScanningIssueInformationEvent
                    {
                        Data = openPorts.Select(port => new ScanningIssues
                        {
                            IpAddress = target,
                            Description = $"Port {port} is open.",
                            Recommendation = "Close the port, or limit who can reach it, unless the service is needed.",
                            Score = 1
                        }).ToList()
                    });
                }
            }
            catch (Exception e)
            {
                NetworkExplorer.PublishError(token, target, "Nmap", $"{path}: {e.Message}");
            }

            TorbebexLogger.GetLogger.Debug("Method: RunNmap - Finished");
        }

        /// <summary>
        /// Reads the operating system through WMI, trying each mapped credential in turn (the
        /// current user when none is mapped). When every login is refused, the target gets a
        /// scanning issue.
        /// </summary>
        private void RunWmi(QueueTask task, CancellationToken token)
        {
            TorbebexLogger.GetLogger.Debug("Method: RunWmi - Started: {0}", task.Target);

            var credentials = ReadCredentials(task.ScanningMethod);
            try
            {
                var logins = credentials.Count > 0 ? credentials : new List<Credential> { new Credential() };
                string result = null;
                for (var i = 0; result == null; i++)
                {
                    try
                    {
                        result = ReadOperatingSystem(task.Target, logins[i].Username, logins[i].Password);
                    }
                    catch (UnauthorizedAccessException) when (i < logins.Count - 1)
                    {
                    }
                }

                NetworkExplorer.Publish(token, new ScanDetailsNotificationEvent
                {
                    Target = task.Target,
                    WmiMessage = $"{DateTime.Now:HH:mm:ss.fff} {result} - Scanning finished",
                    WmiStatus = ExternalToolStatusType.Reported
                });
            }
            catch (UnauthorizedAccessException)
            {
                NetworkExplorer.Publish(token, new UpdateScanningIssuesEvent { DiscoveryTarget = new DiscoveryTarget { IpAddress = task.Target } });
            }
            catch (Exception e)
            {
                NetworkExplorer.PublishError(token, task.Target, WmiStep, e.Message);
            }
            finally
            {
                credentials.ForEach(c => c.Dispose());
            }

            TorbebexLogger.GetLogger.Debug("Method: RunWmi - Finished");
        }

        // System.Management is used only here: where it is missing or not implemented, only calling
        // this fails, inside the caller's error path. A refused login throws
        // UnauthorizedAccessException.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadOperatingSystem(string target, string username, string password)
        {
            var options = new ConnectionOptions { Username = username, Password = password, Timeout = TimeSpan.FromSeconds(30) };
            var scope = new ManagementScope($@"\\{target}\root\cimv2", options);
            try
            {
                scope.Connect();
                using (var searcher = new ManagementObjectSearcher(scope, new ObjectQuery("SELECT CSName, Caption, Version FROM Win32_OperatingSystem")))
                {
                    var system = searcher.Get().Cast<ManagementObject>().FirstOrDefault();
                    return system == null ? "WMI: no operating system data" : $"{system["CSName"]}: {system["Caption"]} {system["Version"]}";
                }
            }
            catch (ManagementException e) when (e.ErrorCode == ManagementStatus.AccessDenied)
            {
                throw new UnauthorizedAccessException(e.Message, e);
            }
        }

        private static void Kill(Process process)
        {
            try
            {
                process.Kill();
            }
            catch (Exception)
            {
                // It has already exited.
            }
        }

        #endregion
    }
}
