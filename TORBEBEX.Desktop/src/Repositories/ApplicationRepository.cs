/*
 * Implements the startup checks and the splash-driven start sequence. InitializeSplashScreen runs
 * ApplicationInializer on a worker task and blocks until the task signals through a shared event.
 * It then queues the bootstrapper on the application's dispatcher so that the shell is built on
 * the UI thread.
 */
using System;
using System.Diagnostics;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using TORBEBEX.ApplicationLogger;

namespace TORBEBEX.Desktop.Repositories
{
	public class ApplicationRepository : IApplicationRepository
	{
		/// <summary>
		/// Static, so all instances share it; auto-reset means each Set releases one WaitOne and
		/// then the event closes again.
		/// </summary>
		private static readonly AutoResetEvent AutoResetEvent = new AutoResetEvent(initialState: false);
		/// <summary>
		/// Keeps the named handle referenced after IsApplicationLanchedBefore returns, so the name
		/// stays in place for later launches to find.
		/// </summary>
		private EventWaitHandle _event;

	    public bool IsApplicationLanchedWithAdminRights()
        {
            var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

	    public bool IsApplicationLanchedBefore(Guid ID)
		{
			var createdNew = false;
			// The Global prefix puts the name in the machine-wide namespace, and createdNew is
			// false when a process already holds an event with this name.
			_event = new EventWaitHandle(false, EventResetMode.ManualReset, @"Global\" + ID, out createdNew);
			return (!createdNew);
		}

	    public void InitializeSplashScreen(Splash splash)
	    {
	        TorbebexLogger.GetLogger.Debug("_applicationInitialize - Started");

	        Task.Factory.StartNew(() =>
	                              {
	                                  TorbebexLogger.GetLogger.Debug("_applicationInitialize (New thread) - Strarted");

	                                  var initializer = new ApplicationInializer();
	                                  initializer.Initialize(splash);

	                                  AutoResetEvent.Set();

	                                  TorbebexLogger.GetLogger.Debug("_applicationInitialize (New thread) - Finished");
	                              });
	        // Waits until Initialize has returned on the worker, so CurrentApplication is filled
	        // before the bootstrapper reads it.
	        AutoResetEvent.WaitOne();
	        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
	                                                   new Invoker(() =>
	                                                               {
	                                                                   TorbebexLogger.GetLogger.Info("_applicationInitialize (BeginInvoke) - Strarted");

	                                                                   var bootstrapper = new Bootstrapper();
	                                                                   bootstrapper.Run();

	                                                                   TorbebexLogger.GetLogger.Info("_applicationInitialize (BeginInvoke) - Finished");
	                                                               }));

	        TorbebexLogger.GetLogger.Debug("_applicationInitialize - Finished");
	    }
	}
}
