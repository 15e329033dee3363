// Stand-in for Prism 5's Microsoft.Practices.Prism.Interactivity.InteractionRequest: the interfaces that
// the wizard and dialog view models implement (no caller reads a notification's members).
using System;

namespace Microsoft.Practices.Prism.Interactivity.InteractionRequest
{
    public interface INotification
    {
    }

    public interface IInteractionRequestAware
    {
        INotification Notification { get; set; }

        Action FinishInteraction { get; set; }
    }
}
