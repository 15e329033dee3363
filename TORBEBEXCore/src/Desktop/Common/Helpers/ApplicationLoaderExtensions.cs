using System.Collections.Generic;
using System.Linq;
using TORBEBEX.Core.BOL.BusinessRules.ApplicationLoader;

namespace TORBEBEX.Desktop.Common.Helpers
{
    /// <summary>
    /// Turns the application loader's results into what the screens show.
    /// </summary>
    public static class ApplicationLoaderExtensions
    {
        /// <summary>
        /// The version as the splash shows it.
        /// </summary>
        public static string ToUiApplicationVersion(this string version)
        {
            return $"Version {version}";
        }

        /// <summary>
        /// The mode that the failed start-up rules leave: none, FullMode; the configuration rule,
        /// NoConfiguration; any other, RestrictedMode.
        /// </summary>
        public static ApplicationMode ToApplicationMode<T>(this IEnumerable<T> errors)
        {
            var failed = errors.ToList();
            if (!failed.Any())
            {
                return ApplicationMode.FullMode;
            }

            return failed.OfType<LoaderConfigurationRule>().Any() ? ApplicationMode.NoConfiguration : ApplicationMode.RestrictedMode;
        }
    }
}
