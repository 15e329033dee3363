/*
 * Contract through which the screen's view model and commands load both grids and add or remove
 * credentials and mappings.
 */
using CredentialManagement;

namespace TORBEBEX.OptionsCredentialsModule.Services
{
    public interface IOptionsCredentialsService
    {
        CredentialManager GetCredentialData();

        bool CredentialAdd(Credential credential);

        bool CredentialRemove(Credential credential);

        bool MappingAdd(Mapping mapping);

        bool MappingRemove(Mapping mapping);
    }
}
