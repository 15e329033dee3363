// Stand-in for Prism 5's Microsoft.Practices.Prism.PubSubEvents: only ThreadOption is used; the event
// system itself is the project's own (CurrentApplication.EventSystem).
namespace Microsoft.Practices.Prism.PubSubEvents
{
    public enum ThreadOption
    {
        PublisherThread
    }
}
