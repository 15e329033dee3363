using System;

namespace TORBEBEX.Core.Helpers
{
    /// <summary>
    /// The local clock of this computer.
    /// </summary>
    public class LocalDateTimeHelper : IDateTimeHelper
    {
        public DateTime Now()
        {
            return DateTime.Now;
        }
    }
}
