/*
 * Shows whether the machine belongs to a domain or a workgroup and whether the domain scan is on,
 * and writes those choices into the shared CurrentApplication.Wizard. The constructor asks
 * WizardService for a domain name. When that is null or empty, it falls back to the workgroup name
 * and sets the label to match. The Wizard property reads the shared instance on each access
 * instead of keeping its own.
 */
using System;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Mvvm;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.LayoutRootModule.Services;

namespace TORBEBEX.LayoutRootModule.ViewModels
{
    public class WizardStepBUserControlViewModel : BindableBase, IInteractionRequestAware
    {
        #region Private Members

        private bool _isScanEnabled;
        private string _domainName;
        private string _domainWorkgroupTitle;

        #endregion

        #region Constructors

        public WizardStepBUserControlViewModel()
        {
            TorbebexLogger.GetLogger.Debug("Method: WizardStepBUserControlViewModel - Started");
            // Goes through the setter, so Wizard.IsDomainScanEnabled is set true;
            // CurrentApplication.Wizard must already exist here or the access throws.
            IsScanEnabled = true;

            var wizardService = new WizardService();
            _domainName = wizardService.GetDomainName();

            // Only one of Wizard.DomainName and Wizard.Workgroup is written. Example: an empty
            // domain name leads to the workgroup name, which is stored in Wizard.Workgroup under
            // the label "Workgroup : ".
            if (!string.IsNullOrEmpty(_domainName))
            {
                DomainWorkgroupTitle = "Domain : ";
                Wizard.DomainName = _domainName;
            }
            else
            {
                _domainName = wizardService.GetWorkgroupName();
                Wizard.Workgroup = _domainName;
                DomainWorkgroupTitle = "Workgroup : ";
            }
            // The field already holds this value, so SetProperty sees no change and raises no
            // notification; the view picks the value up when it binds.
            DomainName = _domainName;
            
            TorbebexLogger.GetLogger.Debug("Method: WizardStepBUserControlViewModel - Finished");
        }

        #endregion

        #region Public members

        public Wizard Wizard
        {
            get 
            {
                TorbebexLogger.GetLogger.Debug("Property GET: Wizard - Started");
                return CurrentApplication.Wizard;
            }
        }

        public bool IsScanEnabled
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: IsScanEnabled - Started");
                return _isScanEnabled;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: IsScanEnabled - Started");

                SetProperty(ref _isScanEnabled, value);
                Wizard.IsDomainScanEnabled = _isScanEnabled;
            }
        }

        public string DomainName
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: DomainName - Started");
                return _domainName;
            }
            // Changes only the displayed text; Wizard.DomainName and Wizard.Workgroup keep what
            // the constructor wrote.
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: DomainName - Started");

                SetProperty(ref _domainName, value);
            }
        }

        public string DomainWorkgroupTitle
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: DomainWorkgroupTitle - Started");
                return _domainWorkgroupTitle;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: DomainWorkgroupTitle - Started");

                SetProperty(ref _domainWorkgroupTitle, value);
            }
        }

        #endregion

        #region Events

        public INotification Notification { get; set; }

        public Action FinishInteraction { get; set; }

        #endregion
    }
}
