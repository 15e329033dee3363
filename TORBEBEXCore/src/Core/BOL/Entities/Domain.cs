namespace TORBEBEX.Core.BOL.Entities
{
    public class Domain : IEntity
    {
        public long Id { get; set; }
        /// <summary>
        /// A stored row holding one domain name.
        /// </summary>
        public string Name { get; set; }
    }
}
