using System.Collections.Generic;
using TORBEBEX.Core.BOL.BusinessRules.ApplicationLoader;

namespace TORBEBEX.Core.BOL.Loader
{
    /// <summary>
    /// The outcome of the start-up checks: the rules that failed.
    /// </summary>
    public class ApplicationLoaderObject
    {
        public IEnumerable<BusinessRule> Errors { get; protected set; } = new List<BusinessRule>();
    }
}
