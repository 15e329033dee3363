// Stand-in for Prism 5's Microsoft.Practices.Prism.Modularity: the module catalog and the module manager
// that builds modules through the Unity container.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    public enum InitializationMode
    {
        /// <summary>Initialized when the bootstrapper initializes the modules.</summary>
        WhenAvailable,
        /// <summary>Initialized when ModuleManager.LoadModule names it.</summary>
        OnDemand
    }

    /// <summary>
    /// The modules of the application, each named by its type name. It also remembers which modules are
    /// initialized, so that every module manager built from the container initializes a module once.
    /// </summary>
    public class ModuleCatalog
    {
        internal class ModuleEntry
        {
            public string Name;
            public Type ModuleType;
            public InitializationMode Mode;
            public bool IsInitialized;
        }

        private readonly List<ModuleEntry> _modules = new List<ModuleEntry>();

        internal IEnumerable<ModuleEntry> Modules => _modules;

        public void AddModule(Type moduleType, InitializationMode initializationMode = InitializationMode.WhenAvailable)
        {
            _modules.Add(new ModuleEntry { Name = moduleType.Name, ModuleType = moduleType, Mode = initializationMode });
        }
    }

    public interface IModuleManager
    {
        void LoadModule(string moduleName);
    }

    public class ModuleManager : IModuleManager
    {
        private readonly IUnityContainer _container;
        private readonly ModuleCatalog _moduleCatalog;

        public ModuleManager(IUnityContainer container, ModuleCatalog moduleCatalog)
        {
            _container = container;
            _moduleCatalog = moduleCatalog;
        }

        /// <summary>
        /// Builds the named module through the container and initializes it, unless that was done already.
        /// </summary>
        public void LoadModule(string moduleName)
        {
            var entry = _moduleCatalog.Modules.FirstOrDefault(m => m.Name == moduleName);
            if (entry == null)
            {
                throw new InvalidOperationException($"Module '{moduleName}' is not in the module catalog.");
            }

            if (entry.IsInitialized)
            {
                return;
            }

            var module = (IModule) _container.Resolve(entry.ModuleType);
            module.Initialize();
            entry.IsInitialized = true;
        }
    }
}
