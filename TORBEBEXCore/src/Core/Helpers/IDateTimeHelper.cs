using System;

namespace TORBEBEX.Core.Helpers
{
    /// <summary>
    /// The clock, behind an interface so the container can hand out another one.
    /// </summary>
    public interface IDateTimeHelper
    {
        DateTime Now();
    }
}
