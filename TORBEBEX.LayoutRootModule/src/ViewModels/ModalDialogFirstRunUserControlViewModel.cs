/*
 * Supplies a first-run dialog with a list of items taken from DialogFirstRunService and a fixed
 * information image path. The constructor reads Service, which creates the service on first
 * access, and loads the items once.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.Mvvm;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.LayoutRootModule.Services;

namespace TORBEBEX.LayoutRootModule.ViewModels
{
    public class ModalDialogFirstRunUserControlViewModel : BindableBase
    {
        private List<DialogFirstRunItem> _businessRulesErrors;
        private DialogFirstRunService _service;
        private string _titleImage;

        public ModalDialogFirstRunUserControlViewModel()
        {
            TorbebexLogger.GetLogger.Debug("Method: ModalDialogFirstRunUserControlViewModel - Started");
            // Replacing Service after construction does not reload BusinessRulesErrors; the list
            // keeps what the constructor loaded.
            BusinessRulesErrors = Service.GetDialogItems();
            TitleImage = "../Resources/Images/ModalDialog/information_r.png";
            TorbebexLogger.GetLogger.Debug("Method: ModalDialogFirstRunUserControlViewModel - Finished");
        }

        public DialogFirstRunService Service
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: Service - Started");
                // The getter creates a service when the field is null, so assigning null through
                // the setter makes the next read create a new instance.
                if (_service == null)
                {
                    _service = new DialogFirstRunService();
                }

                return _service;
            }

            set 
            {
                TorbebexLogger.GetLogger.Debug("Property SET: Service - Started");
                SetProperty(ref _service, value);
            }
        }

        public string TitleImage
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: TitleImage - Started");
                return _titleImage;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: TitleImage - Started");
                SetProperty(ref _titleImage, value); 
            }
        }

        public List<DialogFirstRunItem> BusinessRulesErrors
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: BusinessRulesErrors - Started");
                return _businessRulesErrors;
            }
            set {
                TorbebexLogger.GetLogger.Debug("Property SET: BusinessRulesErrors - Started");
                SetProperty(ref _businessRulesErrors, value); 
            }
        }
    }
}
