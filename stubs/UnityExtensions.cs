// Stand-in for Prism 5's Microsoft.Practices.Prism.UnityExtensions: UnityBootstrapper, which starts the
// application on the Unity container (the real Unity package).
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism.Modularity;
using Unity;

namespace Microsoft.Practices.Prism.UnityExtensions
{
    public abstract class UnityBootstrapper
    {
        protected IUnityContainer Container { get; private set; }

        protected ModuleCatalog ModuleCatalog { get; private set; }

        protected DependencyObject Shell { get; private set; }

        /// <summary>
        /// Makes the module catalog and the container, shows the shell (its region hosts attach as its XAML
        /// loads), then initializes the modules.
        /// </summary>
        public void Run()
        {
            ModuleCatalog = new ModuleCatalog();
            ConfigureModuleCatalog();

            Container = CreateContainer();
            // The container resolves IUnityContainer to itself.
            Container.RegisterInstance(ModuleCatalog);
            if (!Container.IsRegistered<IModuleManager>())
            {
                Container.RegisterType<IModuleManager, ModuleManager>();
            }

            Shell = CreateShell();
            if (Shell != null)
            {
                InitializeShell();
            }

            InitializeModules();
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
    }
}
