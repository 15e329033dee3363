// Stand-in for Prism 5's Microsoft.Practices.Prism.UnityExtensions: UnityBootstrapper, which starts the
// application on the Unity container (the real Unity package).
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using NLog;
using Unity;

namespace Microsoft.Practices.Prism.UnityExtensions
{
    public abstract class UnityBootstrapper
    {
        private readonly ILoggerFacade _logger = new NLogLoggerFacade();

        protected IUnityContainer Container { get; private set; }

        protected ModuleCatalog ModuleCatalog { get; private set; }

        protected DependencyObject Shell { get; private set; }

        /// <summary>
        /// Makes the module catalog and the container, shows the shell (its region hosts attach as its XAML
        /// loads), then initializes the modules.
        /// </summary>
        public void Run()
        {
            _logger.Log("Creating the module catalog.", Category.Debug, Priority.Low);
            ModuleCatalog = new ModuleCatalog();
            ConfigureModuleCatalog();

            _logger.Log("Creating the Unity container.", Category.Debug, Priority.Low);
            Container = CreateContainer();
            // The container resolves IUnityContainer to itself. This logger replaces any ILoggerFacade
            // registered in CreateContainer.
            Container.RegisterInstance(_logger);
            Container.RegisterInstance(ModuleCatalog);
            if (!Container.IsRegistered<IModuleManager>())
            {
                Container.RegisterType<IModuleManager, ModuleManager>();
            }

            _logger.Log("Creating the shell.", Category.Debug, Priority.Low);
            Shell = CreateShell();
            if (Shell != null)
            {
                InitializeShell();
            }

            _logger.Log("Initializing the modules.", Category.Debug, Priority.Low);
            InitializeModules();
            _logger.Log("Bootstrapper sequence completed.", Category.Debug, Priority.Low);
        }

        protected virtual IUnityContainer CreateContainer()
        {
            return new UnityContainer();
        }

        protected virtual void ConfigureModuleCatalog()
        {
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }

        /// <summary>
        /// Initializes the WhenAvailable modules, in catalog order, through the module manager.
        /// </summary>
        protected virtual void InitializeModules()
        {
            var moduleManager = Container.Resolve<IModuleManager>();
            foreach (var module in ModuleCatalog.Modules.Where(m => m.Mode == InitializationMode.WhenAvailable).ToList())
            {
                moduleManager.LoadModule(module.Name);
            }
        }

        private class NLogLoggerFacade : ILoggerFacade
        {
            private static readonly Logger Logger = LogManager.GetLogger("Prism");

            public void Log(string message, Category category, Priority priority)
            {
                Logger.Log(category == Category.Warn ? LogLevel.Warn : category == Category.Info ? LogLevel.Info : LogLevel.Debug,
                           "{0} (priority {1})", message, priority);
            }
        }
    }
}
