using System.Runtime.Serialization;

namespace TORBEBEX.Core.BOL.Entities
{
    /// <summary>
    /// Links a scanning method to a credential; SensitiveId 0 stands for "no credential".
    /// ScanningMethod and Sensitive are filled on read and are not stored.
    /// </summary>
    public class MapScanningMethodSensitive : IEntity
    {
        public long Id { get; set; }
        public long ScanningMethodId { get; set; }
        public long SensitiveId { get; set; }

        [IgnoreDataMember]
        public ScanningMethod ScanningMethod { get; set; }

        [IgnoreDataMember]
        public Sensitive Sensitive { get; set; }
    }
}
