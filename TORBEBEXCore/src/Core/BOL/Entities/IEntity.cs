namespace TORBEBEX.Core.BOL.Entities
{
    /// <summary>
    /// A stored row: the data access assigns Id when the row is created.
    /// </summary>
    internal interface IEntity
    {
        long Id { get; set; }
    }
}
