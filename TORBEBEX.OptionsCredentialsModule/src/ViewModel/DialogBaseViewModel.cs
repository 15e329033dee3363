using System.Windows.Input;
using Microsoft.Practices.Prism.Mvvm;
using TORBEBEX.ApplicationLogger;

namespace TORBEBEX.OptionsCredentialsModule.ViewModel
{
    /// <summary>
    /// Base for dialog view models; both commands have private setters and are never assigned here,
    /// so they are always null.
    /// </summary>
    public class DialogBaseViewModel : BindableBase
    {
        public ICommand SaveCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
    }
}
