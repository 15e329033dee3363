/*
 * Builds every ribbon command in the constructor and links most of them to screens through
 * CurrentApplication.EventSystem. A typical pair is a command object plus a subscription whose
 * handler resolves ModuleManager from the Unity container, loads a Prism module by name and
 * publishes an event with Visibility.Visible. The two report commands take a longer path: their
 * start events land in handlers here. Those handlers hide the report screen, disable both report
 * commands, announce a running process, record a Report row and save the PDF on a new thread. All
 * state is shared through the CurrentApplication event system and container, both read on each
 * use.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using TORBEBEX.ApplicationLogger;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Unity;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.BOL.Logger;
using TORBEBEX.Core.BOL.Managers;
using TORBEBEX.Core.DAL;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.Desktop.Common.Helpers;
using TORBEBEX.MenuModule.ViewModels.Commands;
using TORBEBEX.Core.BOL.Logger.Repositories.EnterpriseLibraryRepository;

namespace TORBEBEX.MenuModule.ViewModels
{
    /// <summary>
    /// ViewModel for Ribbon of applicationg
    /// </summary>
    public class RibbonMenuViewModel : BindableBase, IInteractionRequestAware
    {

        #region private fields

        /// <summary>
        /// Typed fields keep the concrete report commands. The public properties hand out the same
        /// instances as ICommand.
        /// </summary>
        private GenerateReportCommand _selectGenerateItemCommand;
        private GenerateClientRiskReportPdfCommand _selectGenerateClientRiskPdfItemCommand;

        /// <summary>
        /// string.Format puts Environment.NewLine after "software", so the greeting shows on two
        /// lines. The field is static, so all instances share one string.
        /// </summary>
        readonly static string GreetingMessageOnFeedbackForm = string.Format("Tell us what we should improve in our software {0}to make you happy!",
                                                                                            Environment.NewLine);

        #endregion

        #region constructors

        /// <summary>
        /// Constructor of a class
        /// </summary>
        public RibbonMenuViewModel()
        {
            TorbebexLogger.GetLogger.Debug("Method: RibbonMenuViewModel - Started");

            // Needs the container to exist when the view model is built. It also needs ILogger to
            // resolve to LoggerElRepository, because the cast throws InvalidCastException for any
            // other registered type.
            new TraceManager(((LoggerElRepository) this.UnityContainer.Resolve<ILogger>()).LogWriter);

            InitializeSelectExitItemCommand();

            InitializeSelectOptionItemCommand();

            InitializeSelectWizardItemCommand();

            InitializeSelecScanItemCommand();

            InitializeSelecScanQueueItemCommand();

            InitializeSelectGenerateItemCommand();

            InitializeSelectGenerateClientRiskPdfItemCommand();

            InitializeSavePdfCommand(); 

            InitializeSelectScanDetailsItemCommand(); 

            InitializeSelectScanningMethodsItemCommand(); 

            InitializeManageUsersItemCommand();

            InitializeShowFeedbackFormCommand();

            TorbebexLogger.GetLogger.Debug("Method: RibbonMenuViewModel - Finished");
        }
        #endregion

        #region commands



        /// <summary>
        ///      Get SelectExitItemCommand
        /// </summary>
        public ICommand SelectExitItemCommand { get; private set; }

        public ICommand SelectOptionItemCommand { get; private set; }
        public ICommand SelectWizardItemCommand { get; private set; }
        public ICommand SelectScanItemCommand { get; private set; }
        public ICommand SelectGenerateItemCommand { get; private set; }
        public ICommand SelectGenerateClientRiskPdfItemCommand { get; private set; }
        public ICommand SelectGenerateNetManPlanPdfItemCommand { get; private set; }
        public ICommand SelectScanQueueItemCommand { get; private set; }
        public ICommand ManageUsersCommand { get; private set; }

        public ICommand SavePdfCommand{ get; private set; }

        public ICommand ManageUserGroupsCommand { get; private set; }
        public ICommand SelectScanDetailsItemCommand { get; private set; }
        public ICommand SelectScanningMethodsItemCommand { get; private set; }
        public ICommand ShowFeedbackFormCommand { get; private set; } 
        #endregion

        #region private methods
        /// <summary>
        /// Make command Exit that shuts down the application
        /// </summary>
        private void InitializeSelectExitItemCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: InitializeSelectExitItemCommand - Started");
            // No can-execute predicate is given, so Prism's DelegateCommand reports the exit
            // command as always executable.
            SelectExitItemCommand = new DelegateCommand(
                () =>
                {
                    Application.Current.Shutdown();
                });
            TorbebexLogger.GetLogger.Debug("Method: InitializeSelectExitItemCommand - Finished");
        }

        /// <summary>
        ///   Make command Select Option Item recieve data from the subscribe function when command called 
        /// </summary>
        private void InitializeSelectOptionItemCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: InitializeSelectOptionItemCommand - Started");
            // The handler runs on each SelectOptionItemEvent, not once. ModuleManager is resolved
            // at event time through the UnityContainer property.
            CurrentApplication.EventSystem.Subscribe(
                (SelectOptionItemEvent obj) =>
                {
                    TorbebexLogger.GetLogger.Info("Method: InitializeSelectOptionItemCommand Deleage - Started");

                    var moduleManager = UnityContainer.Resolve<ModuleManager>();
                    
                    if (moduleManager != null) {
                        // The module load comes before the publish. A subscriber that the module
                        // adds while loading is then in place to receive the Visible event.
                        moduleManager.LoadModule("OptionsModule");
                    }
                   
                    CurrentApplication.EventSystem.Publish(new ScanningOptionsScreenEvent
                    {
                        Visibility = Visibility.Visible
                    });

                    TorbebexLogger.GetLogger.Info("Method: InitializeSelectOptionItemCommand Deleage - Finished");

                });


            SelectOptionItemCommand = new SelectOptionItemCommand();
            TorbebexLogger.GetLogger.Debug("Method: InitializeSelectOptionItemCommand - Finished");
        }

        /// <summary>
        ///   Make command Select Wizard Item and show them on View with data from the subscribe function when command called 
        /// </summary>
        private void InitializeSelectWizardItemCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: InitializeSelectWizardItemCommand - Started");
            // No module is loaded here. The handler only forwards a WizardDialogEvent with a fixed
            // message.
            CurrentApplication.EventSystem.Subscribe(
               (SelectWizardItemEvent obj) =>
               {
                   TorbebexLogger.GetLogger.Info("Method: InitializeSelectWizardItemCommand delegate - Started");

                   CurrentApplication.EventSystem.Publish(new WizardDialogEvent
                   {
                       Message = "Wizard message."
                   });

                   TorbebexLogger.GetLogger.Info("Method: InitializeSelectWizardItemCommand  delegate - Finished");

               });
            SelectWizardItemCommand = new SelectWizardItemCommand();
            TorbebexLogger.GetLogger.Debug("Method: InitializeSelectWizardItemCommand - Finished");
        }

        /// <summary>
        ///   Make command Select Scan Item recieve data from the subscribe function when command called 
        /// </summary>
        private void InitializeSelecScanItemCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: InitializeSelecScanItemCommand - Started");
            SelectScanItemCommand = new SelectScanItemCommand();
            // The subscription's message type is the command class itself, and
            // CurrentApplication.DiscoverLast is passed as the handler.
            CurrentApplication.EventSystem.Subscribe<SelectScanItemCommand>(
                CurrentApplication.DiscoverLast);

            // Sent during construction, so only subscribers already on the bus at this point
            // receive the initial CanExecute false.
            CurrentApplication.EventSystem.Publish(new SelectScanItemEvent
                                                          {
                                                              CanExecute = false
                                                          });
            TorbebexLogger.GetLogger.Debug("Method: InitializeSelecScanItemCommand - Finished");
        }

        /// <summary>
        ///   Make command Select Scan Queue Item recieve data from the subscribe function when command called 
        /// </summary>
        private void InitializeSelecScanQueueItemCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: InitializeSelecScanQueueItemCommand - Started");
            // Same load-then-show pattern as the options item, with OptionsScanDetailsModule and
            // ScanningOptionsQueueEvent.
            CurrentApplication.EventSystem.Subscribe(
               (SelectScanQueueItemEvent obj) =>
               {
                   TorbebexLogger.GetLogger.Info("Method: InitializeSelecScanQueueItemCommand delegate - Started");

                   var moduleManager = UnityContainer.Resolve<ModuleManager>();

                   if (moduleManager != null)
                   {
                       moduleManager.LoadModule("OptionsScanDetailsModule");
                   }

                   CurrentApplication.EventSystem.Publish(new ScanningOptionsQueueEvent
                   {
                       Visibility = Visibility.Visible
                   });

                   TorbebexLogger.GetLogger.Info("Method: InitializeSelecScanQueueItemCommand delegate - Finished");

               });


            SelectScanQueueItemCommand = new SelectScanQueueItemCommand();
            TorbebexLogger.GetLogger.Debug("Method: InitializeSelecScanQueueItemCommand - Finished");
        }

        /// <summary>
        ///   Make command Select Scan Details Item recieve data from the ScanDetailsCommand command called 
        /// </summary>
        private void InitializeSelectScanDetailsItemCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: InitializeSelectScanDetailsItemCommand - Started");
            // Unlike its neighbours, this command gets ModuleManager in its constructor. That
            // resolve happens once, at construction, and no bus subscription is made.
            SelectScanDetailsItemCommand = new ScanDetailsCommand(UnityContainer.Resolve<ModuleManager>());
            TorbebexLogger.GetLogger.Debug("Method: InitializeSelectScanDetailsItemCommand - Finished");
        }

        /// <summary>
        ///   Make command Select Scanning Methods Item recieve data from the subscibe function
        /// </summary>
        private void InitializeSelectScanningMethodsItemCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: InitializeSelectScanningMethodsItemCommand - Started");
            // Same load-then-show pattern, with OptionsScanningMethodsModule and
            // ScanningMethodsEvent.
            CurrentApplication.EventSystem.Subscribe(
               (SelectScanningMethodsItemEvent obj) =>
               {
                   TorbebexLogger.GetLogger.Info("Method: InitializeSelectScanningMethodsItemCommand delegate - Started");

                   var moduleManager = UnityContainer.Resolve<ModuleManager>();

                   if (moduleManager != null)
                   {
                       moduleManager.LoadModule("OptionsScanningMethodsModule");
                   }

                   CurrentApplication.EventSystem.Publish(new ScanningMethodsEvent
                   {
                       Visibility = Visibility.Visible
                   });

                   TorbebexLogger.GetLogger.Info("Method: InitializeSelectScanningMethodsItemCommand delegate - Finished");

               });


            SelectScanningMethodsItemCommand = new SelectScanningMethodsItemCommand();
            TorbebexLogger.GetLogger.Debug("Method: InitializeSelectScanningMethodsItemCommand - Finished");
        }

        /// <summary>
        ///   Make command Manage Users Item recieve data from the subscibe function
        /// </summary>
        private void InitializeManageUsersItemCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: InitializeManageUsersItemCommand  - Started");
            // Same load-then-show pattern, with OptionsCredentialsModule and ManageUsersEvent.
            CurrentApplication.EventSystem.Subscribe(
               (ManageUsersCommandItemEvent obj) =>
               {
                   TorbebexLogger.GetLogger.Info("Method: InitializeManageUsersItemCommand  delegate - Started");

                   var moduleManager = UnityContainer.Resolve<ModuleManager>();

                   if (moduleManager != null)
                   {
                       moduleManager.LoadModule("OptionsCredentialsModule");
                   }

                   CurrentApplication.EventSystem.Publish(new ManageUsersEvent
                   {
                       Visibility = Visibility.Visible
                   });

                   TorbebexLogger.GetLogger.Info("Method: InitializeManageUsersItemCommand  delegate - Finished");

               });

            ManageUsersCommand = new ManageUsersCommand();
            TorbebexLogger.GetLogger.Debug("Method: InitializeManageUsersItemCommand  - Finished");
        }

        private void OnGenerateClientRiskPdfReportStart(GenerateReportPdfStartEvent obj)
        {
            TorbebexLogger.GetLogger.Info("Method: OnGenerateReportStart - Started");
            // The metric is recorded before the IsStart check, so a start event with IsStart false
            // is still counted, then ignored.
            MetricsCollectionManager.EventOccured(MetricsEvent.CreatingClientRiskPdfReport);
            if (!obj.IsStart)
            {
                return;
            }
            CurrentApplication.EventSystem.Publish(new GenerateReportEvent
            {
                Visibility = Visibility.Hidden
            });

            // Both GenerateReportCommand and GenerateClientRiskReportPdfCommand subscribe to this
            // event. Both report buttons are therefore disabled while this report is produced.
            CurrentApplication.EventSystem.Publish(new GenerateReportCommnadEvent
            {
                CanExecute = false
            });

            CurrentApplication.EventSystem.Publish(new ScanProcessStateEvent
            {
                IsRunning = true,
                ProcessMessage = "Generate report... "
               
            });

            var reportHelper = new ExportReportsHelper();

            // The Report row is written on the calling thread before the worker starts. The row
            // exists even if the save dialog is cancelled or the export fails.
            SaveReportInfo(ReportType.ClientRiskReport);
            // The export runs on a new Thread that is not marked as background. A running export
            // therefore keeps the process alive until Save2PdfWithDialog returns. Nothing in this
            // method re-enables the report commands afterwards.
            new Thread(() => reportHelper.Save2PdfWithDialog(ReportType.ClientRiskReport)) { Name = "Generate_pdf_Report" }.Start();
        }

        /// <summary>
        /// Same flow as the client risk handler, but with NetManPlanReport. Here the disable event
        /// is sent before the branch, again inside the IsStart branch and once more after it. With
        /// IsStart true, both report commands receive CanExecute false three times.
        /// </summary>
        private void OnGenerateReportStart(GenerateReportStartEvent obj)
        {
            TorbebexLogger.GetLogger.Info("Method: OnGenerateReportStart - Started");
            CurrentApplication.EventSystem.Publish(new GenerateReportCommnadEvent
                {
                    CanExecute = false
                });
            // The metric is recorded after the first disable, for both IsStart values.
            MetricsCollectionManager.EventOccured(MetricsEvent.CreatingPdfReport);
            if (obj.IsStart)
            {
                CurrentApplication.EventSystem.Publish(new GenerateReportEvent
                {
                    Visibility = Visibility.Hidden
                });

                CurrentApplication.EventSystem.Publish(new GenerateReportCommnadEvent
                {
                    CanExecute = false
                });

                CurrentApplication.EventSystem.Publish(new ScanProcessStateEvent
                {
                    IsRunning = true,
                    ProcessMessage = "Generate report... "
               
                });
                var reportHelper = new ExportReportsHelper();
                
                SaveReportInfo(ReportType.NetManPlanReport);
                new Thread(() => reportHelper.Save2PdfWithDialog(ReportType.NetManPlanReport)) { Name = "Generate_pdf_Report" }.Start();
            }
            else
            {
                // With IsStart false, a message box is shown in place of an export, and the
                // commands stay disabled.
                MessageBox.Show("OnGenerateReportStart Isfinished");
            }
            CurrentApplication.EventSystem.Publish(new GenerateReportCommnadEvent
            {
                CanExecute = false
            });
            TorbebexLogger.GetLogger.Info("Method: OnGenerateReportStart - Finished");
        }

        /// <summary>
        /// Stores who made which report and when. The author comes from the application options and
        /// the date is local DateTime.Now, not UTC. DataAccess.Reports.Create persists the record.
        /// </summary>
        private void SaveReportInfo(ReportType reportType)
        {
            Report report = new Report()
                                {
                                    CreateBy = CurrentApplication.ApplicationOption.AuthorName, 
                                    CreateDate = DateTime.Now,
                                    Type = reportType
                                };
            DataAccess.Reports.Create(report);
        }

        private void InitializeSelectGenerateClientRiskPdfItemCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: InitializeSelectGenerateItemCommand - Started");
            _selectGenerateClientRiskPdfItemCommand = new GenerateClientRiskReportPdfCommand();
            SelectGenerateClientRiskPdfItemCommand = _selectGenerateClientRiskPdfItemCommand;
            // The method group is subscribed once per view model instance. The command constructed
            // just above has already added its own subscriptions, so it sees the disable events
            // published by OnGenerateClientRiskPdfReportStart.
            CurrentApplication.EventSystem.Subscribe<GenerateReportPdfStartEvent>(
                  OnGenerateClientRiskPdfReportStart);
            TorbebexLogger.GetLogger.Debug("Method: InitializeSelectGenerateItemCommand - Finished");
        }

        private void InitializeSelectGenerateItemCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: InitializeSelectGenerateItemCommand - Started");
            _selectGenerateItemCommand = new GenerateReportCommand();
            SelectGenerateItemCommand = _selectGenerateItemCommand;
            // GenerateReportCommand.Execute publishes GenerateReportStartEvent with IsStart true,
            // which reaches OnGenerateReportStart through this subscription.
            CurrentApplication.EventSystem.Subscribe<GenerateReportStartEvent>(
                  OnGenerateReportStart);
            TorbebexLogger.GetLogger.Debug("Method: InitializeSelectGenerateItemCommand - Finished");
        }

        private void InitializeSavePdfCommand() {
            TorbebexLogger.GetLogger.Debug("Method: InitializeSavePdfCommand - Started");
            // Publishes SavePdfEvent with IsSaved true on every click. No predicate is given, so
            // the command is always executable.
            SavePdfCommand = new DelegateCommand(
               () =>
               {
                   CurrentApplication.EventSystem.Publish(new SavePdfEvent { IsSaved = true });
               });
            TorbebexLogger.GetLogger.Debug("Method: InitializeSavePdfCommand - Finished");
        }

        /// <summary>
        /// Show feedback form
        /// </summary>
        private void InitializeShowFeedbackFormCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: InitializeShowFeedbackFormCommand - Started");
            // GreetingMessageOnFeedbackForm is attached to each show event, so every opening of
            // the feedback form gets the same two-line greeting.
            CurrentApplication.EventSystem.Subscribe(
               (SelectFeedbackFormEvent obj) =>
               {
                   TorbebexLogger.GetLogger.Info("Method: InitializeShowFeedbackFormCommand Deleage - Started");
                   
                   CurrentApplication.EventSystem.Publish(new FeedbackFormShowEvent
                                                                {
                                                                    GreetingMessage = GreetingMessageOnFeedbackForm,
                                                                });

                   TorbebexLogger.GetLogger.Info("Method: InitializeShowFeedbackFormCommand Deleage - Finished");

               });


            ShowFeedbackFormCommand = new ShowFeedbackFormCommand();
            TorbebexLogger.GetLogger.Debug("Method: InitializeShowFeedbackFormCommand - Finished");
        }
        #endregion

        #region IInteractionRequestAware
        /// <summary>
        /// Get and Set interface
        /// </summary>
        public INotification Notification { get; set; }
        /// <summary>
        /// Get and Set interface
        /// </summary>
        public Action FinishInteraction { get; set; } 
        #endregion

        #region Common private methods
        /// <summary>
        /// Each read goes back to CurrentApplication.UnityContainer and writes a debug line. The
        /// event handlers resolve ModuleManager at event time, so they see whichever container
        /// exists then.
        /// </summary>
        private IUnityContainer UnityContainer
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: UnityContainer - Started");
                return CurrentApplication.UnityContainer;
            }
        }

        private ILoggerFacade Logger
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: Logger - Started");
                // Resolves ILoggerFacade anew on each read, and returns null when no container is
                // set.
                return UnityContainer != null ? UnityContainer.Resolve<ILoggerFacade>() : null;
            }

        } 
        #endregion
    }
}
