using System.Linq;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.DAL;
using Unity;

namespace TORBEBEX.Desktop.Common
{
    /// <summary>
    /// What the whole program shares: the event system, the container, the start-up state, the
    /// wizard's data and the stored options. Other parts of the class are in files of their own.
    /// </summary>
    public static partial class CurrentApplication
    {
        /// <summary>
        /// The Target of the credential that the wizard stores for every scanning method.
        /// </summary>
        private const string GlobalCredentialTarget = "TORBEBEX_Global";

        public static EventSystem EventSystem { get; } = new EventSystem();

        public static IUnityContainer UnityContainer { get; set; }

        public static ApplicationMode Mode { get; set; }

        public static bool NeedsUpdate { get; set; }

        /// <summary>
        /// The data of the setup wizard, set by its first step.
        /// </summary>
        public static Wizard Wizard { get; set; }

        /// <summary>
        /// The stored options, read at each call so that a saved change shows at once; an empty
        /// ApplicationOption while none is stored.
        /// </summary>
        public static ApplicationOption ApplicationOption
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: ApplicationOption - Started");
                return DataAccess.ApplicationOptions.ReadAll().FirstOrDefault() ?? new ApplicationOption();
            }
        }

        /// <summary>
        /// The stored global credential (Target "TORBEBEX_Global"), or null.
        /// </summary>
        public static Sensitive GetGlobalSensitive()
        {
            TorbebexLogger.GetLogger.Debug("Method: GetGlobalSensitive - Started/Finished");
            return DataAccess.Sensitives.ReadByTarget(GlobalCredentialTarget).FirstOrDefault();
        }

        /// <summary>
        /// Links the scanning method to the global credential, when there is one and the method is
        /// not linked to it yet.
        /// </summary>
        public static void MapToGlobalCredential(long scanningMethodId)
        {
            TorbebexLogger.GetLogger.Debug("Method: MapToGlobalCredential - Started");

            var global = GetGlobalSensitive();
            if (global != null && scanningMethodId > 0
                && DataAccess.Sensitives.ReadByScanningMethodId(scanningMethodId).All(s => s.Id != global.Id))
            {
                DataAccess.Sensitives.MapScanningMethod(global.Id, scanningMethodId);
            }

            TorbebexLogger.GetLogger.Debug("Method: MapToGlobalCredential - Finished");
        }

        /// <summary>
        /// Links every stored scanning method to the global credential.
        /// </summary>
        public static void MapAllToGlobalCredential()
        {
            TorbebexLogger.GetLogger.Debug("Method: MapAllToGlobalCredential - Started");

            foreach (var scanningMethod in DataAccess.ScanningMethods.ReadAll())
            {
                MapToGlobalCredential(scanningMethod.Id);
            }

            TorbebexLogger.GetLogger.Debug("Method: MapAllToGlobalCredential - Finished");
        }
    }
}
