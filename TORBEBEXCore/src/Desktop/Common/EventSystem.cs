using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.PubSubEvents;
using TORBEBEX.ApplicationLogger;

namespace TORBEBEX.Desktop.Common
{
    /// <summary>
    /// The application's events. A payload goes to every handler subscribed to its type, in the
    /// order they subscribed. A handler runs on the publisher's thread before Publish returns.
    /// Handlers are held for the life of the program. Any type can be a payload.
    /// </summary>
    public class EventSystem
    {
        private readonly Dictionary<Type, List<Delegate>> _subscriptions = new Dictionary<Type, List<Delegate>>();
        private readonly object _sync = new object();

        public void Publish<T>(T payload)
        {
            TorbebexLogger.GetLogger.Debug("Method: Publish {0} - Started", typeof(T).Name);

            Delegate[] handlers;
            lock (_sync)
            {
                handlers = _subscriptions.TryGetValue(typeof(T), out var list) ? list.ToArray() : new Delegate[0];
            }

            foreach (var handler in handlers)
            {
                ((Action<T>)handler)(payload);
            }

            TorbebexLogger.GetLogger.Debug("Method: Publish {0} - Finished", typeof(T).Name);
        }

        public void Publish<T>() where T : new()
        {
            Publish(new T());
        }

        public void Subscribe<T>(Action<T> handler)
        {
            TorbebexLogger.GetLogger.Debug("Method: Subscribe {0} - Started/Finished", typeof(T).Name);

            lock (_sync)
            {
                if (!_subscriptions.TryGetValue(typeof(T), out var list))
                {
                    _subscriptions[typeof(T)] = list = new List<Delegate>();
                }
                list.Add(handler);
            }
        }

        /// <summary>
        /// As Subscribe; the handler runs on the publisher's thread, the only ThreadOption.
        /// </summary>
        public void Subscribe<T>(Action<T> handler, ThreadOption threadOption)
        {
            Subscribe(handler);
        }
    }
}
