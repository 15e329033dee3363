/*
 * Grid row for one stored credential, which CredentialManager fills from a sensitive record plus
 * its login.
 */
namespace TORBEBEX.OptionsCredentialsModule.Services
{
    public class Credential
    {
        public long Id { get; set; }
        public string Type { get; set; }
        public string Name { get; set; }
        public string Login { get; set; }
        public bool IsActive { get; set; }
    }
}
