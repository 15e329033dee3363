/*
 * Drives a general message dialog. The constructor sets up an empty title and message and the
 * Success look. InitializeEntity then copies the title and message from a ModalDialogEvent. It
 * also derives the header image path and the cancel button visibility from that event's
 * DialogType. Both mappings use the two private helpers, so a newly added dialog type needs
 * handling in both.
 */
using System.Windows;
using Microsoft.Practices.Prism.Mvvm;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;

namespace TORBEBEX.LayoutRootModule.ViewModels
{
    public class ModalDialogUserControlViewModel : BindableBase
    {
        private string _message;
        private string _title;
        private string _titleImage;
        private Visibility _isCancelEnabled;

        public ModalDialogUserControlViewModel()
        {
            TorbebexLogger.GetLogger.Debug("Method: ModalDialogUserControlViewModel - Started");

            // The helpers default to Success, so a fresh instance shows success.png and a
            // collapsed cancel button.
            TitleImage = GetTitleImage();
            Title = string.Empty;
            Message = string.Empty;
            IsCancelEnabled = GetIsCancelEnabled();

            TorbebexLogger.GetLogger.Debug("Method: ModalDialogUserControlViewModel - Finished");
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

        public string Title
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: Title - Started");
                return _title;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: Title - Started");
                SetProperty(ref _title, value);
            }
        }

        public string Message
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: DiscoveryStatusMessage - Started");
                return _message;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: DiscoveryStatusMessage - Started");
                SetProperty(ref _message, value);
            }
        }

        /// <summary>
        /// Although the name reads as a flag, this holds a Visibility value bound to the cancel
        /// button.
        /// </summary>
        public Visibility IsCancelEnabled
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: IsCancelEnabled - Started");
                return _isCancelEnabled;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: IsCancelEnabled - Started");
                SetProperty(ref _isCancelEnabled, value);
            }
        }

        private string GetTitleImage(ModalDialogType dialogType = ModalDialogType.Success)
        {
            TorbebexLogger.GetLogger.Debug("Method: GetTitleImage - Started");
            // Each case appends a file name to this relative folder path; a dialog type not listed
            // returns the bare folder path with no image file.
            var titleImage = "../Resources/Images/ModalDialog/";

            switch (dialogType)
            {
                // Ok and Success share success.png, and Exclamation and Warning share alert.png,
                // so these pairs cannot be told apart by image.
                case ModalDialogType.Ok:
                case ModalDialogType.Success:
                    titleImage += "success.png";
                    break;

                case ModalDialogType.Informational:
                    titleImage += "information.png";
                    break;

                case ModalDialogType.Error:
                    titleImage += "error.png";
                    break;

                case ModalDialogType.Exclamation:
                case ModalDialogType.Warning:
                    titleImage += "alert.png";
                    break;

                case ModalDialogType.Question:
                    titleImage += "help_and_support.png";
                    break;
            }
            TorbebexLogger.GetLogger.Debug("Method: GetTitleImage - Finished");
            return titleImage;
        }

        private Visibility GetIsCancelEnabled(ModalDialogType dialogType = ModalDialogType.Success)
        {
            TorbebexLogger.GetLogger.Debug("Method: GetIsCancelEnabled - Started");
            // The cancel button is shown only for Question; for example, Warning or Error leave it
            // Collapsed.
            Visibility setVisibility = Visibility.Collapsed;

            if (dialogType == ModalDialogType.Question)
            {
                setVisibility = Visibility.Visible;
            }
            TorbebexLogger.GetLogger.Debug("Method: GetIsCancelEnabled - Finished");
            return setVisibility;
        }

        /// <summary>
        /// The entity is dereferenced directly, so a null argument throws NullReferenceException
        /// before any property changes.
        /// </summary>
        public void InitializeEntity(ModalDialogEvent entity)
        {
            TorbebexLogger.GetLogger.Debug("Method: InitializeEntity - Started");
            Title = entity.Title;
            Message = entity.Message;
            TitleImage = GetTitleImage(entity.DialogType);
            IsCancelEnabled = GetIsCancelEnabled(entity.DialogType);
            TorbebexLogger.GetLogger.Debug("Method: InitializeEntity - Finished");
        }
    }
}
