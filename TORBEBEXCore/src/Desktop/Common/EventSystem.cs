using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Practices.Prism.PubSubEvents;
using TORBEBEX.ApplicationLogger;

namespace TORBEBEX.Desktop.Common
{
    /// <summary>
    /// The application's events. A payload goes to every handler subscribed to its type, in the
    /// order they subscribed. A handler runs on the publisher's thread before Publish returns,
    /// unless it asked for the UI thread or a background thread. Handlers are held for the life of
    /// the program. Any type can be a payload.
    /// </summary>
    public class EventSystem
    {
        private readonly Dictionary<Type, List<Subscription>> _subscriptions = new Dictionary<Type, List<Subscription>>();
        private readonly object _sync = new object();

        public void Publish<T>(T payload)
        {
            TorbebexLogger.GetLogger.Debug("Method: Publish {0} - Started", typeof(T).Name);

            Subscription[] subscriptions;
            lock (_sync)
            {
                subscriptions = _subscriptions.TryGetValue(typeof(T), out var list) ? list.ToArray() : new Subscription[0];
            }

            foreach (var subscription in subscriptions)
            {
                var handler = (Action<T>)subscription.Handler;
                Deliver(() => handler(payload), subscription.ThreadOption);
            }

            TorbebexLogger.GetLogger.Debug("Method: Publish {0} - Finished", typeof(T).Name);
        }

        public void Publish<T>() where T : new()
        {
            Publish(new T());
        }

        public void Subscribe<T>(Action<T> handler)
        {
            Subscribe(handler, ThreadOption.PublisherThread);
        }

        public void Subscribe<T>(Action<T> handler, ThreadOption threadOption)
        {
            TorbebexLogger.GetLogger.Debug("Method: Subscribe {0} - Started/Finished", typeof(T).Name);

            lock (_sync)
            {
                if (!_subscriptions.TryGetValue(typeof(T), out var list))
                {
                    _subscriptions[typeof(T)] = list = new List<Subscription>();
                }
                list.Add(new Subscription { Handler = handler, ThreadOption = threadOption });
            }
        }

        private static void Deliver(Action call, ThreadOption threadOption)
        {
            switch (threadOption)
            {
                case ThreadOption.BackgroundThread:
                    Task.Run(call);
                    break;
                case ThreadOption.UIThread:
                    if (!DispatchToUiThread(call)) call();
                    break;
                default:
                    call();
                    break;
            }
        }

        // Names WPF types, so it is kept apart: it runs only for UI-thread handlers, and the rest of
        // the class also runs where WPF is missing. Without a running Application it returns false.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool DispatchToUiThread(Action call)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null) return false;
            if (dispatcher.CheckAccess()) call();
            else dispatcher.BeginInvoke(call);
            return true;
        }

        private class Subscription
        {
            public Delegate Handler { get; set; }
            public ThreadOption ThreadOption { get; set; }
        }
    }
}
