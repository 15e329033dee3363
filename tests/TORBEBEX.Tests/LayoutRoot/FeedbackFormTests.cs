using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TORBEBEX.Core.BOL.Managers;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.LayoutRootModule.ViewModels;
using TORBEBEX.Tests.Core;
using TORBEBEX.VendorService;
using Xunit;

namespace TORBEBEX.Tests.LayoutRoot
{
    /// <summary>
    /// The feedback form's view model, without its WPF views. A view model subscribes to the sent
    /// messages for good, as the form's own does, so all tests share one.
    /// </summary>
    [Collection("Core")]
    public class FeedbackFormTests
    {
        /// <summary>
        /// Static, so the one view model and its permanent subscriptions are shared by every test.
        /// </summary>
        private static readonly FeedbackFormViewModel ViewModel = new FeedbackFormViewModel();
        private static readonly List<object> Published = new List<object>();
        /// <summary>
        /// Stands for the text box that the view reads when Send is pressed.
        /// </summary>
        private static string _typedText;

        static FeedbackFormTests()
        {
            // What the FeedbackForm and FeedbackRetryControl views do with these events.
            CurrentApplication.EventSystem.Subscribe<FeedbackFormSendPressedEvent>(e =>
                CurrentApplication.EventSystem.Publish(new FeedbackFormMessageEvent { IsRetryMessage = false, FeedbackMessage = _typedText }));
            CurrentApplication.EventSystem.Subscribe<FeedbackRetryFormCloseEvent>(e =>
            {
                // Only a Try Again close resends. A plain close publishes nothing.
                if (e.IsRetryMessage)
                {
                    CurrentApplication.EventSystem.Publish(new FeedbackFormMessageEvent { IsRetryMessage = true, FeedbackMessage = e.FeedbackMessage });
                }
            });
            CurrentApplication.EventSystem.Subscribe<FeedbackFormCloseEvent>(Published.Add);
            CurrentApplication.EventSystem.Subscribe<FeedbackSuccessFormShowEvent>(Published.Add);
            CurrentApplication.EventSystem.Subscribe<FeedbackRetryFormShowEvent>(Published.Add);
        }

        [Fact]
        public void Send_GoesToTheVendorService_AndARefusalOpensTheRetryDialog_WhoseRetrySendsTheSameMessage()
        {
            // A free port, so the local server does not clash with anything already listening.
            var port = LocalService.FreePort();
            var metricsFile = Path.GetTempFileName();
            try
            {
                using (var server = new VendorServer(port, "1.0.0", metricsFile))
                {
                    server.Start();
                    ViewModel.UserEmail = "user@example.com";
                    ViewModel.UserIsHappy = true;
                    _typedText = "The scan is fast.";

                    // ServiceUrl is static. The finally block resets it so later tests do not send
                    // to this server.
                    MetricsCollectionManager.ServiceUrl = $"http://localhost:{port}/metrics";
                    Published.Clear();
                    ViewModel.SelectSendButtonCommand.Execute(null);
                    var line = File.ReadAllLines(metricsFile).Single();
                    Assert.Contains("LogsEvent", line);
                    Assert.Contains("user@example.com", line);
                    Assert.Contains("[I'M HAPPY!]", line);
                    Assert.Contains("The scan is fast.", line);
                    // The form is closed first, then the success dialog is shown.
                    Assert.IsType<FeedbackFormCloseEvent>(Published[0]);
                    Assert.IsType<FeedbackSuccessFormShowEvent>(Published.Skip(1).Single());

                    // Refused: the service answers with an error.
                    MetricsCollectionManager.ServiceUrl = $"http://localhost:{port}/no-such-service";
                    Published.Clear();
                    ViewModel.SelectSendButtonCommand.Execute(null);
                    Assert.IsType<FeedbackFormCloseEvent>(Published[0]);
                    var retryShow = Assert.IsType<FeedbackRetryFormShowEvent>(Published.Skip(1).Single());
                    // A refused send adds no line to the metrics file.
                    Assert.Single(File.ReadAllLines(metricsFile));

                    var retry = new FeedbackRetryViewModel { FeedbackMessage = retryShow.FeedbackMessage };
                    MetricsCollectionManager.ServiceUrl = $"http://localhost:{port}/metrics";
                    Published.Clear();
                    retry.SelectTryAgainButtonCommand.Execute(null);
                    // The button stays off after a press, which stops a second send of the same
                    // message.
                    Assert.False(retry.TryAgainButtonEnabled);
                    // The retry carries the message from the show event, so the second line equals
                    // the first.
                    Assert.Equal(line, File.ReadAllLines(metricsFile)[1]);
                    Assert.IsType<FeedbackSuccessFormShowEvent>(Published.Skip(1).Single());
                }
            }
            finally
            {
                MetricsCollectionManager.ServiceUrl = null;
                File.Delete(metricsFile);
            }
        }

        [Fact]
        public void AMalformedEmail_IsRejected_AndKeepsSendDisabled()
        {
            // Set so that the email is the only thing that changes between the two checks.
            ViewModel.UserIsHappy = true;

            ViewModel.UserEmail = "user.example.com";
            // The indexer returns the field's error text, and null when the field is valid.
            Assert.NotNull(ViewModel[nameof(ViewModel.UserEmail)]);
            Assert.False(ViewModel.SendFeedbackButtonEnabled);

            ViewModel.UserEmail = "user@example.com";
            Assert.Null(ViewModel[nameof(ViewModel.UserEmail)]);
            Assert.True(ViewModel.SendFeedbackButtonEnabled);
        }
    }
}
