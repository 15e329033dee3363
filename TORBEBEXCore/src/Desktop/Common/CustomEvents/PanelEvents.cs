using System.Windows;

namespace TORBEBEX.Desktop.Common.CustomEvents
{
    // Which panel of the main area shows.

    public class ScanningOptionsScreenEvent
    {
        /// <summary>
        /// These name System.Windows.Visibility, so publishing them needs PresentationCore;
        /// ExportReportsHelper keeps that in a method of its own.
        /// </summary>
        public Visibility Visibility { get; set; }
    }

    public class ScanningOptionsQueueEvent
    {
        public Visibility Visibility { get; set; }
    }

    public class ScanDetailsEvent
    {
        public Visibility Visibility { get; set; }
    }

    public class ScanningMethodsEvent
    {
        public Visibility Visibility { get; set; }
    }

    public class ManageUsersEvent
    {
        public Visibility Visibility { get; set; }
    }

    public class GenerateReportEvent
    {
        public Visibility Visibility { get; set; }
    }
}
