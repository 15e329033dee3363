using System;

namespace TORBEBEX.Core.BOL.Entities
{
    public class Report : IEntity
    {
        public long Id { get; set; }
        public string CreateBy { get; set; }
        public DateTime CreateDate { get; set; }
        public ReportType Type { get; set; }
    }
}
