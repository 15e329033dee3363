/*
 * Contract for the startup checks and the splash-driven initialization.
 */
using System;

namespace TORBEBEX.Desktop.Repositories
{
    public interface IApplicationRepository
    {
        bool IsApplicationLanchedWithAdminRights();
        bool IsApplicationLanchedBefore(Guid ID);
        void InitializeSplashScreen(Splash splash);
    }
}
