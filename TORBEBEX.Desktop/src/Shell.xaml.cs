/*
 * Main window code-behind: after loading its markup, it titles the window with the loader's short
 * version.
 */
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.BOL.Loader;

namespace TORBEBEX.Desktop
{
	public partial class Shell
	{
		public Shell()
		{
			TorbebexLogger.GetLogger.Debug("Method: Shell- Started");

			InitializeComponent();
            Title = "Network Assessment Tool v" + new ApplicationLoader().GetApplicationVersionShort();

			TorbebexLogger.GetLogger.Debug("Method: Shell- Finished");
		}
	}
}
