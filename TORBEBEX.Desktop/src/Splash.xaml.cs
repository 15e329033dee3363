/*
 * Splash window that drives startup and reports its progress. Once loaded, it starts
 * App.Current.ApplicationInitialize asynchronously with itself as the argument, and it closes
 * itself through its dispatcher when that call completes. The public setters may be called from
 * any thread: each queues the control update on the window's dispatcher and returns at once, so
 * text changes appear later, in call order for calls from one thread. Escape and the close button
 * end the process immediately.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using TORBEBEX.ApplicationLogger;
using ServiceStack.Text;
using Application = System.Windows.Application;

namespace TORBEBEX.Desktop
{
    public partial class Splash
    {
        public Splash()
        {
            TorbebexLogger.GetLogger.Debug("Method: Splash - Started");

            InitializeComponent();

            // Kill ends the process at once, without closing windows or running shutdown code, so
            // the finishing log line is not reached on Escape.
            PreviewKeyDown += (sender, args) =>
            {
                TorbebexLogger.GetLogger.Info("Delegate: PreviewKeyDown - Started");

                if (args.Key == Key.Escape)
                {
                    Process.GetCurrentProcess().Kill();
                }

                TorbebexLogger.GetLogger.Info("Delegate: PreviewKeyDown - Finished");
            }; 
            // Initialization starts only after the window has loaded, so the splash is on screen
            // before any setter updates it.
            Loaded += (sender, args) =>
            {
                TorbebexLogger.GetLogger.Info("Delegate: Loaded - Started");

                // The callback ends the call with the result it is handed, which is there even
                // when initialization finishes before BeginInvoke has returned.
                var callback = new AsyncCallback(result =>
                {
                    // EndInvoke rethrows, on this pool thread, any exception the initialization
                    // delegate threw.
                    App.Current.ApplicationInitialize.EndInvoke(result);
                    // The callback runs off the UI thread, so Close is queued on the window's
                    // dispatcher.
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Invoker(Close));

                    TorbebexLogger.GetLogger.Info("Delegate: Loaded - Async callback completed");
                });

                // Delegate BeginInvoke runs the call on a thread pool thread, and the state
                // argument is unused.
                App.Current.ApplicationInitialize.BeginInvoke(this,callback,null);

                TorbebexLogger.GetLogger.Info("Delegate: Loaded - Finish");
            };

            TorbebexLogger.GetLogger.Debug("Method: Splash - Finished");
        }

        public void SetProgress(double progress)
        {
            TorbebexLogger.GetLogger.Debug("Method: SetProgress- Started");

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Invoker(() =>
                                                                          {
                                                                              TorbebexLogger.GetLogger.Trace("delegate: SetProgress - Parameter {0}", progress.Dump());
                                                                              // WPF coerces Value into the bar's Minimum to
                                                                              // Maximum range, so out-of-range progress shows as
                                                                              // an empty or full bar.
                                                                              progBar.Value = progress;
                                                                          }));


            TorbebexLogger.GetLogger.Debug("Method: SetProgress- Finished");
        }

        public void SetProgressMessage(string message)
        {
            TorbebexLogger.GetLogger.Debug("Method: SetProgressMessage - Start");

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Invoker(() =>
                                                                          {
                                                                              TorbebexLogger.GetLogger.Trace("delegate: SetProgressMessage - Parameter {0}", message.Dump());
                                                                              textBlockProgressMessage.Text = message;
                                                                          }));

            TorbebexLogger.GetLogger.Debug("Method: SetProgressMessage - Finished");
        }

        /// <summary>
        /// Writes to a text block separate from the one SetProgressMessage uses, so a later
        /// progress message leaves the error text in place.
        /// </summary>
        public void SetErrorMessage(string message)
        {
            TorbebexLogger.GetLogger.Debug("Method: SetErrorMessage - Start");

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Invoker(() =>
                                                                          {
                                                                              TorbebexLogger.GetLogger.Trace("delegate: SetErrorMessage - Parameter {0}", message.Dump());
                                                                          textBlockErrorMessage.Text = message;
                                                                          }));

            TorbebexLogger.GetLogger.Debug("Method: SetErrorMessage - Finished");
        }

        /// <summary>
        /// Only the window state changes, and initialization keeps running on its own thread.
        /// </summary>
        private void buttonMinimize_OnClick(object sender, RoutedEventArgs e)
        {
            TorbebexLogger.GetLogger.Debug("Method: buttonMinimize_OnClick - Start");

            WindowState = WindowState.Minimized;

            TorbebexLogger.GetLogger.Debug("Method: buttonMinimize_OnClick - Finished");
        }

        private void buttonClose_OnClick(object sender, RoutedEventArgs e)
        {
            TorbebexLogger.GetLogger.Debug("Method: buttonClose_OnClick - Start");
            Process.GetCurrentProcess().Kill();

            TorbebexLogger.GetLogger.Debug("Method: buttonClose_OnClick - Finished");
        }

        /// <summary>
        /// Called from Initialize on the worker thread, so it goes through the dispatcher like the
        /// other setters.
        /// </summary>
        public void SetApplicationVersion(string version)
        {
            TorbebexLogger.GetLogger.Debug("Method: SetApplicationVersion - Start");

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Invoker(() =>
                                                                          {
                                                                              TorbebexLogger.GetLogger.Trace("delegate: SetApplicationVersion - Parameter {0}", version.Dump());
                                                                              textBlockApplicationVersion.Text = version;
                                                                          }));

            TorbebexLogger.GetLogger.Debug("Method: SetApplicationVersion - Finished");
        }
    }
}
