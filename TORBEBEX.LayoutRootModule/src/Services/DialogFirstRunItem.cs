/*
 * Turns the errors recorded by the application loader into items for a first-run dialog, each
 * carrying a title, a detail message and a download link. `DialogFirstRunService.GetDialogItems`
 * copies each entry of `CurrentApplication.Loader.Errors` into a new `DialogFirstRunItem` in the
 * same order. The service holds no state, so every call reads the loader's current errors again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.BusinessRules.ApplicationLoader;
using TORBEBEX.Desktop.Common;

namespace TORBEBEX.LayoutRootModule.Services
{
    /// <summary>
    /// DialogFirstRunItem
    /// </summary>
    public class DialogFirstRunItem
    {
        /// <summary>
        /// ApplicationTitle
        /// </summary>
        public String ApplicationTitle { get; set; }

        /// <summary>
        /// DetailInformationMessage
        /// </summary>
        public String DetailInformationMessage { get; set; }

        /// <summary>
        /// DownloadLink
        /// </summary>
        public String DownloadLink { get; set; }

        
    }

    /// <summary>
    /// DialogFirstRunService
    /// </summary>
    public class DialogFirstRunService
    {
        /// <summary>
        /// GetDialogItems
        /// </summary>
        /// <returns></returns>
        public List<DialogFirstRunItem> GetDialogItems()
        {
            // Only the start is logged, because the method returns straight from the projection
            // below.
            TorbebexLogger.GetLogger.Debug($"Method: GetDialogItems - Started");

            // `ToList` builds a new list of new items, so later changes to the loader's error
            // collection do not alter the returned list. If there are no errors, the list is
            // empty.
            return CurrentApplication.Loader.Errors.Select(businessRule => new DialogFirstRunItem
            {
                ApplicationTitle = businessRule.ApplicationTitle,
                DetailInformationMessage = businessRule.DetailInformationMessage,
                DownloadLink = businessRule.DownloadLink
            }).ToList();
        }


    }
}
