namespace TORBEBEX.Core.BOL.Logger
{
    /// <summary>
    /// A log repository that the container hands out; the views cast it to the repository they
    /// expect (LoggerElRepository) to reach its writer.
    /// </summary>
    public interface ILogger
    {
    }
}
