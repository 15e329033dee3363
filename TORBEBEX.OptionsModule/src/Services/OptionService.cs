/*
 * Reads and writes the scanning options as one stored record: each method loads every
 * ApplicationOption through DataAccess and works only on the first one. GetOptionItem maps that
 * record into an OptionItem, or returns defaults when nothing is stored. SaveOptionItem copies an
 * OptionItem back onto that record, or onto a new one, and then hands it to Update.
 */
using System.Collections.Generic;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.DAL;

namespace TORBEBEX.OptionsModule.Services
{
    using ApplicationLogger;

    public class OptionService : IOptionService
    {
        public OptionItem GetOptionItem()
        {
            TorbebexLogger.GetLogger.Debug("Method: GetOptionItem - Started");
            List<ApplicationOption> options = DataAccess.ApplicationOptions.ReadAll();
            ApplicationOption option = null;
            // A null or empty list means nothing is stored yet. The defaults below are then
            // returned without writing anything, and AuthorName stays null.
            if (options != null && options.Count > 0)
            {
                option = options[0];
            }
            else
            {
                TorbebexLogger.GetLogger.Debug("Method: GetOptionItem - Finished");
                return new OptionItem
                {
                       IsEnableScanLoggin = true,
                       ComputerThreads = 8,
                       IpThreads = 8,
                       ApplicationPath = string.Empty,
                       IsUseNMapApplicationWithoutInstaller = false,
                       NmapApplicationPath = string.Empty,
                };
            }
            TorbebexLogger.GetLogger.Debug("Method: GetOptionItem - Finished");
            // NmapApplicationPath is not set in this mapping, so it comes back null for a stored
            // record.
            return new OptionItem
            {
                IsEnableScanLoggin = option.IsEnableScanLoggin,
                ComputerThreads = option.ComputerThreads,
                IpThreads = option.IpThreads,
                ApplicationPath = option.ApplicationPath,
                IsUseNMapApplicationWithoutInstaller = option.IsUseNMapApplicationWithoutInstaller,
                AuthorName = option.AuthorName,
            };
        }

        public bool SaveOptionItem (OptionItem item)
        {
            TorbebexLogger.GetLogger.Debug("Method: SaveOptionItem - Started");
            List<ApplicationOption> options = DataAccess.ApplicationOptions.ReadAll();
            ApplicationOption option = null;
            // This uses the same first-record rule as GetOptionItem, so a save modifies the record
            // that GetOptionItem reads.
            if (options != null && options.Count > 0)
            {
                option = options[0];
            }
            else
            {
                // With nothing stored, a fresh record is filled and passed to Update; DataAccess
                // decides how Update treats a record it did not read.
                option = new ApplicationOption();
            }

            // item must not be null. Its fields overwrite the record's fields, except
            // NmapApplicationPath, which is not copied.
            option.ApplicationPath = item.ApplicationPath;
            option.ComputerThreads = item.ComputerThreads;
            option.IpThreads = item.IpThreads;
            option.IsEnableScanLoggin = item.IsEnableScanLoggin;
            option.IsUseNMapApplicationWithoutInstaller = item.IsUseNMapApplicationWithoutInstaller;
            option.AuthorName = item.AuthorName;

            TorbebexLogger.GetLogger.Debug("Method: SaveOptionItem - Finished");
            // Update's result is returned directly as the success flag.
            return DataAccess.ApplicationOptions.Update(option);
        }
    }
}
