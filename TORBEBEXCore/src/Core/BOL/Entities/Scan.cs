namespace TORBEBEX.Core.BOL.Entities
{
    /// <summary>
    /// One scanning run; the asset rows of the run carry its Id.
    /// </summary>
    public class Scan : IEntity
    {
        public long Id { get; set; }
    }
}
