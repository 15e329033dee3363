/*
 * Configures the Prism application on top of Unity: during Run the base class calls these
 * overrides to build the container, fill the module catalog, create and show the shell, and
 * initialize modules. CreateContainer registers the services and publishes the container on
 * CurrentApplication. After the startup modules are initialized, InitializeModules reads the mode
 * and update flag that ApplicationInializer stored and publishes dialog events for the modules to
 * act on.
 */
using System.Windows;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.UnityExtensions;
using Unity;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Logger;
using TORBEBEX.Core.BOL.Logger.Repositories.EnterpriseLibraryRepository;
using TORBEBEX.Core.Helpers;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.LayoutRootModule;
using TORBEBEX.MainModule;
using TORBEBEX.MenuModule;
using TORBEBEX.OptionsCredentialsModule.Services;
using TORBEBEX.OptionsModule;
using TORBEBEX.OptionsScanDetailsModule;
using TORBEBEX.OptionsScanQueueModule;
using TORBEBEX.OptionsScanningMethodsModule;
using TORBEBEX.OptionsScanningMethodsModule.Services;
using TORBEBEX.StatusModule;

namespace TORBEBEX.Desktop
{
	public class Bootstrapper : UnityBootstrapper
	{
		/// <summary>
		/// The catalog cast to the concrete ModuleCatalog, kept so that modules can be added by
		/// type.
		/// </summary>
		private ModuleCatalog _moduleCatalog;

		protected override DependencyObject CreateShell()
		{
			TorbebexLogger.GetLogger.Debug("Method: CreateShell - Started");

			return new Shell();
		}

		protected override void InitializeShell()
		{
			TorbebexLogger.GetLogger.Debug("Method: InitializeShell - Started");

			base.InitializeShell();

			// Shell holds the object CreateShell returned, and it is made the main window and
			// shown.
			Application.Current.MainWindow = (Shell) Shell;
			Application.Current.MainWindow.Show();

			TorbebexLogger.GetLogger.Debug("Method: InitializeShell - Finished");
		}

		protected override void ConfigureModuleCatalog()
		{
			TorbebexLogger.GetLogger.Debug("Method: ConfigureModuleCatalog- Started");

			base.ConfigureModuleCatalog();

			// The cast throws InvalidCastException if the base class created a catalog of another
			// type.
			_moduleCatalog = (ModuleCatalog) ModuleCatalog;
			_moduleCatalog.AddModule(typeof (Module));
			_moduleCatalog.AddModule(typeof (MenuModule.MenuModule));
			_moduleCatalog.AddModule(typeof (MainModule.MainModule));
			_moduleCatalog.AddModule(typeof (StatusModule.StatusModule));
			// OnDemand modules are only registered here and load when requested through the module
			// manager; modules added without a mode are initialized at startup.
			_moduleCatalog.AddModule(typeof (OptionsModule.OptionsModule), InitializationMode.OnDemand);
			_moduleCatalog.AddModule(typeof (OptionsScanQueueModule.OptionsScanQueueModule));
			_moduleCatalog.AddModule(typeof (OptionsScanDetailsModule.OptionsScanDetailsModule),
			                         InitializationMode.OnDemand);
			_moduleCatalog.AddModule(typeof (OptionsScanningMethodsModule.OptionsScanningMethodsModule),
			                         InitializationMode.OnDemand);
            _moduleCatalog.AddModule(typeof(OptionsCredentialsModule.OptionsCredentialsModule),
			                         InitializationMode.OnDemand);

			TorbebexLogger.GetLogger.Debug("Method: ConfigureModuleCatalog- Finished");
		}

		protected override void InitializeModules()
		{
			TorbebexLogger.GetLogger.Debug("Method: InitializeModules - Started");

			base.InitializeModules();

			// Publishing after base.InitializeModules lets the startup modules subscribe first.
			// The update dialog does not depend on the branch below, so an update event can be
			// sent together with a first-run or wizard event.
			if (CurrentApplication.NeedsUpdate)
			{
				CurrentApplication.EventSystem.Publish(new ModalDialogUpdateOpenEvent());
			}

			if (CurrentApplication.Mode == ApplicationMode.NoConfiguration)
			{
				CurrentApplication.EventSystem.Publish(new ModalDialogFirstRunEvent());
			}
			else if (CurrentApplication.IsDialogWizardAvailable)
			{
				CurrentApplication.EventSystem.Publish(new WizardDialogEvent
				                                       {
				                                           Message = "Wizard message."
				                                       });
			}

			TorbebexLogger.GetLogger.Debug("Method: InitializeModules - Finished");
		}

		protected override IUnityContainer CreateContainer()
		{
			TorbebexLogger.GetLogger.Debug("Method: CreateContainer - Started");
			var result = base.CreateContainer();

			// Registrations without a lifetime manager give a new instance on each resolve; only
			// the two singletons below are shared.
			result.RegisterType<IDateTimeHelper, LocalDateTimeHelper>();

			result.RegisterType<ILoggerFacade, ElLoggerFacade>();
			result.RegisterType<ILogger, LoggerElRepository>();
			// One module manager and one region manager for the shell and every module.
			result.RegisterSingleton<IModuleManager, ModuleManager>();
			result.RegisterSingleton<IRegionManager, RegionManager>();
			result.RegisterType<IOptionsScanMethodsService, OptionsScanMethodsService>();
			result.RegisterType<IOptionsCredentialsService, OptionsCredentialsService>();

			// Stored so that code outside the bootstrapper can resolve from the same container.
			CurrentApplication.UnityContainer = result;

			TorbebexLogger.GetLogger.Debug("Method: CreateContainer - Finished");

			return result;
		}
	}
}
