/*
 * Contract for loading and saving the single set of scanning options.
 */
namespace TORBEBEX.OptionsModule.Services
{
    public interface IOptionService
    {
        OptionItem GetOptionItem();
        bool SaveOptionItem(OptionItem item);
    }
}
