using System;
using TORBEBEX.Desktop.Repositories;
using Xunit;

namespace TORBEBEX.Tests.Desktop
{
    /// <summary>
    /// A Fact that runs only where WPF is: ApplicationRepository implements InitializeSplashScreen(Splash),
    /// and Mono, which has no PresentationFramework, can't load a class with a Window in a virtual
    /// method's signature (TypeLoadException), so there it is skipped.
    /// </summary>
    public sealed class WpfFactAttribute : FactAttribute
    {
        public WpfFactAttribute()
        {
            if (Type.GetType("System.Windows.Window, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35") == null)
            {
                Skip = "WPF (PresentationFramework) is not available on this runtime.";
            }
        }
    }

    public class ApplicationRepositoryTests
    {
        [WpfFact]
        public void SecondCheckWithTheSameIdSeesTheFirstInstance()
        {
            var id = Guid.NewGuid();
            var first = new ApplicationRepository();
            var second = new ApplicationRepository();

            Assert.False(first.IsApplicationLanchedBefore(id));
            Assert.True(second.IsApplicationLanchedBefore(id));
            Assert.False(second.IsApplicationLanchedBefore(Guid.NewGuid()));
        }
    }
}
