using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.Desktop.Common.Helpers;
using TORBEBEX.MenuModule.ViewModels;
using TORBEBEX.MenuModule.ViewModels.Commands;
using Xunit;

namespace TORBEBEX.Tests.Menu
{
    /// <summary>
    /// The ribbon's commands and the events between them and RibbonMenuViewModel. The view model is
    /// not built here: its handlers publish events that carry a WPF Visibility, and a handler once
    /// subscribed stays for the whole run, so the tests publish what its report handlers publish.
    /// </summary>
    [Collection("Core")]
    public class RibbonMenuTests
    {
        /// <summary>
        /// The command is created through reflection from its full name. After a rename, GetType
        /// returns null and the tests fail.
        /// </summary>
        private static readonly Type ClientRiskCommandType =
            typeof(BaseCommand).Assembly.GetType("TORBEBEX.MenuModule.ViewModels.Commands.GenerateClientRiskReportPdfCommand");

        /// <summary>
        /// Handlers outlive the test, so recording is turned off at each test's end to keep later
        /// events out of a finished test's list.
        /// </summary>
        private readonly List<object> _published = new List<object>();
        private bool _isRecording = true;

        private void Record<T>()
        {
            CurrentApplication.EventSystem.Subscribe<T>(e =>
            {
                if (_isRecording) _published.Add(e);
            });
        }

        /// <summary>
        /// The export's end, as the report thread runs it. Here the save-file dialog and the main
        /// panel's event (WPF) fail after the report commands and the status bar are told.
        /// </summary>
        private static void RunExport(ReportType reportType)
        {
            // Every exception is swallowed: the WPF parts are expected to fail once the commands
            // and the status bar have been told.
            try
            {
                new ExportReportsHelper().Save2PdfWithDialog(reportType);
            }
            catch (Exception)
            {
            }
        }

        [Fact]
        public void GenerateReport_DisablesItselfAndTheClientRiskReport_UntilTheExportEnds()
        {
            var report = new GenerateReportCommand();
            var clientRisk = (ICommand) Activator.CreateInstance(ClientRiskCommandType);
            Record<GenerateReportStartEvent>();
            Record<GenerateReportPdfStartEvent>();
            Record<ScanProcessStateEvent>();

            report.Execute(null);
            Assert.False(report.CanExecute(null));
            Assert.True(Assert.IsType<GenerateReportStartEvent>(Assert.Single(_published)).IsStart);
            // What OnGenerateReportStart publishes before it starts the export.
            CurrentApplication.EventSystem.Publish(new GenerateReportCommnadEvent { CanExecute = false });
            // The event from the other report disables the client risk command too.
            Assert.False(clientRisk.CanExecute(null));

            // The export's end re-enables both commands and reports the scan as not running.
            RunExport(ReportType.NetManPlanReport);
            _isRecording = false;
            Assert.True(report.CanExecute(null));
            Assert.True(clientRisk.CanExecute(null));
            Assert.False(Assert.IsType<ScanProcessStateEvent>(_published.Last()).IsRunning);
        }

        [Fact]
        public void ClientRiskReport_DisablesItselfAndTheOtherReport_UntilTheExportEnds()
        {
            var report = new GenerateReportCommand();
            var clientRisk = (ICommand) Activator.CreateInstance(ClientRiskCommandType);
            Record<GenerateReportStartEvent>();
            Record<GenerateReportPdfStartEvent>();

            clientRisk.Execute(null);
            Assert.False(clientRisk.CanExecute(null));
            Assert.True(Assert.IsType<GenerateReportPdfStartEvent>(Assert.Single(_published)).IsStart);
            // What OnGenerateClientRiskPdfReportStart publishes before it starts the export.
            CurrentApplication.EventSystem.Publish(new GenerateReportCommnadEvent { CanExecute = false });
            Assert.False(report.CanExecute(null));

            RunExport(ReportType.ClientRiskReport);
            _isRecording = false;
            Assert.True(clientRisk.CanExecute(null));
            Assert.True(report.CanExecute(null));
        }

        [Fact]
        public void RibbonItems_BindTheViewModelsCommands_WhoseExecutePublishesTheEventTheViewModelHandles()
        {
            // The ribbon's XAML is read from the source tree, not from the build output.
            var xaml = File.ReadAllText(Path.Combine(RepositoryRoot(), "TORBEBEX.MenuModule", "src", "Views", "RibbonMenuUserControl.xaml"));
            // Captures the property name in each Command="{Binding Name}".
            var bound = Regex.Matches(xaml, @"Command=""\{Binding (\w+)\}""").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            // Pins the number of bound commands. A ribbon item added or removed changes it.
            Assert.Equal(10, bound.Count);
            foreach (var name in bound)
            {
                Assert.Equal(typeof(ICommand), typeof(RibbonMenuViewModel).GetProperty(name)?.PropertyType);
            }

            // Each of these commands publishes exactly one event, of the paired type.
            var commands = new Dictionary<ICommand, Type>
            {
                { new SelectOptionItemCommand(), typeof(SelectOptionItemEvent) },
                { new SelectWizardItemCommand(), typeof(SelectWizardItemEvent) },
                { new SelectScanQueueItemCommand(), typeof(SelectScanQueueItemEvent) },
                { new SelectScanningMethodsItemCommand(), typeof(SelectScanningMethodsItemEvent) },
                { new ManageUsersCommand(), typeof(ManageUsersCommandItemEvent) },
                { new ShowFeedbackFormCommand(), typeof(SelectFeedbackFormEvent) },
            };
            Record<SelectOptionItemEvent>();
            Record<SelectWizardItemEvent>();
            Record<SelectScanQueueItemEvent>();
            Record<SelectScanningMethodsItemEvent>();
            Record<ManageUsersCommandItemEvent>();
            Record<SelectFeedbackFormEvent>();
            foreach (var command in commands)
            {
                _published.Clear();
                Assert.True(command.Key.CanExecute(null));
                command.Key.Execute(null);
                Assert.IsType(command.Value, Assert.Single(_published));
            }
            _isRecording = false;
        }

        private static string RepositoryRoot()
        {
            var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the build output to the folder holding the solution. If none holds it,
            // Parent becomes null at the root and the loop throws.
            while (!File.Exists(Path.Combine(folder.FullName, "TORBEBEX.sln")))
            {
                folder = folder.Parent;
            }
            return folder.FullName;
        }
    }
}
