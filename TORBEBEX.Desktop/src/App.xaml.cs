using System;
using System.Windows;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Repositories;

namespace TORBEBEX.Desktop
{
    /// <summary>
    /// The program: checks that it may start, then shows the splash, which runs the loader and the
    /// bootstrapper.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The program's single-instance ID: the name of the event that a running instance holds.
        /// </summary>
        private static readonly Guid ApplicationId = new Guid("4f00ae99-0383-4357-b1d7-8bf65c10e668");

        /// <summary>
        /// Lives as long as the process, because it holds the single-instance event.
        /// </summary>
        private readonly IApplicationRepository _applicationRepository = new ApplicationRepository();

        public App()
        {
            ApplicationInitialize = _applicationRepository.InitializeSplashScreen;
        }

        public static new App Current
        {
            get { return (App) Application.Current; }
        }

        /// <summary>
        /// Run by the splash on a pool thread (BeginInvoke): the loader, then the bootstrapper.
        /// </summary>
        public Action<Splash> ApplicationInitialize { get; private set; }

        private void App_OnStartup(object sender, StartupEventArgs e)
        {
            TorbebexLogger.GetLogger.Debug("Method: App_OnStartup - Started");

            if (!_applicationRepository.IsApplicationLanchedWithAdminRights())
            {
                TorbebexLogger.GetLogger.Warn("Method: App_OnStartup - Not started with administrator rights");
                MessageBox.Show("Network Assessment Tool needs administrator rights. Please run it as administrator.",
                                "Network Assessment Tool", MessageBoxButton.OK, MessageBoxImage.Warning);
                Shutdown();
                return;
            }

            if (_applicationRepository.IsApplicationLanchedBefore(ApplicationId))
            {
                TorbebexLogger.GetLogger.Warn("Method: App_OnStartup - Another instance is running");
                MessageBox.Show("Network Assessment Tool is already running.",
                                "Network Assessment Tool", MessageBoxButton.OK, MessageBoxImage.Warning);
                Shutdown();
                return;
            }

            new Splash().Show();

            TorbebexLogger.GetLogger.Debug("Method: App_OnStartup - Finished");
        }
    }
}
