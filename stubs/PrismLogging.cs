// Stand-in for Prism 5's Microsoft.Practices.Prism.Logging: ILoggerFacade with its Category and Priority.
namespace Microsoft.Practices.Prism.Logging
{
    public enum Category
    {
        Debug,
        Info,
        Warn
    }

    public enum Priority
    {
        Low,
        Medium,
        High
    }

    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }
}
