using System;
using System.Configuration;
using System.IO;

namespace TORBEBEX.Core.DAL
{
    /// <summary>
    /// The application's storage: one repository per table, each table one JSON file in DataFolder.
    /// Every call reads the file, so what one run writes is there on the next.
    /// </summary>
    public static class DataAccess
    {
        /// <summary>
        /// One lock for all tables, so a call that reads several tables sees them in one state.
        /// </summary>
        internal static readonly object Sync = new object();

        private static string _dataFolder;

        /// <summary>
        /// The folder of the data files: the app setting DataFolder, relative to the program's
        /// folder, unless another folder is set here. It is created when missing.
        /// </summary>
        public static string DataFolder
        {
            get
            {
                lock (Sync)
                {
                    return _dataFolder ?? (_dataFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                               ConfigurationManager.AppSettings["DataFolder"] ?? string.Empty));
                }
            }
            set
            {
                lock (Sync)
                {
                    _dataFolder = value;
                }
            }
        }

        public static ApplicationOptionsRepository ApplicationOptions { get; } = new ApplicationOptionsRepository();
        public static ScanningMethodsRepository ScanningMethods { get; } = new ScanningMethodsRepository();
        public static SensitivesRepository Sensitives { get; } = new SensitivesRepository();
        public static MapScanningMethodSensitivesRepository MapScanningMethodSensitives { get; } = new MapScanningMethodSensitivesRepository();
        public static DomainsRepository Domains { get; } = new DomainsRepository();
        public static OuFiltersRepository OuFilters { get; } = new OuFiltersRepository();
        public static ScansRepository Scans { get; } = new ScansRepository();
        public static AssetScanInfosRepository AssetScanInfos { get; } = new AssetScanInfosRepository();
        public static ReportsRepository Reports { get; } = new ReportsRepository();
    }
}
