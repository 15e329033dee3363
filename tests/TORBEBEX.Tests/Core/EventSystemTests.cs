using System.Collections.Generic;
using System.Threading;
using Microsoft.Practices.Prism.PubSubEvents;
using TORBEBEX.Desktop.Common;
using Xunit;

namespace TORBEBEX.Tests.Core
{
    [Collection("Core")]
    public class EventSystemTests
    {
        // Payload types of these tests only, so no other subscriber sees them. Neither derives from
        // an event base type.
        private class Ping
        {
            public int Number { get; set; }
        }

        private class Pong
        {
        }

        [Fact]
        public void Publish_CallsEachSubscriberOfThatType_InOrder_OnThePublishersThread_BeforeReturning()
        {
            var calls = new List<string>();
            var thread = Thread.CurrentThread.ManagedThreadId;
            // This subscriber uses the default thread option and records whether it ran on the
            // test's thread.
            CurrentApplication.EventSystem.Subscribe<Ping>(p => calls.Add($"first {p.Number} {Thread.CurrentThread.ManagedThreadId == thread}"));
            CurrentApplication.EventSystem.Subscribe<Ping>(p => calls.Add($"second {p.Number}"), ThreadOption.PublisherThread);
            CurrentApplication.EventSystem.Subscribe<Pong>(p => calls.Add("pong"));

            CurrentApplication.EventSystem.Publish(new Ping { Number = 1 });
            // Both Ping subscribers ran in the order they subscribed, before Publish returned. The
            // Pong subscriber was not called.
            Assert.Equal(new[] { "first 1 True", "second 1" }, calls);

            // Publishing with no payload still reaches the subscriber of that type.
            CurrentApplication.EventSystem.Publish<Pong>();
            Assert.Equal("pong", calls[2]);
            // Publishing Pong calls neither Ping subscriber again.
            Assert.Equal(3, calls.Count);
        }
    }
}
