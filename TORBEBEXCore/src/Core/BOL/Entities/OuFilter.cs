namespace TORBEBEX.Core.BOL.Entities
{
    public class OuFilter : IEntity
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public bool IsEnabled { get; set; }
    }
}
