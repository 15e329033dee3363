namespace TORBEBEX.Core.BOL.Entities
{
    /// <summary>
    /// Kind of a stored credential.
    /// </summary>
    public enum AccessType
    {
        One,
        Two,
        Three,
        Ssh,
        Windows
    }
}
