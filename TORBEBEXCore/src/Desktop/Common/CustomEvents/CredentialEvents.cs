namespace TORBEBEX.Desktop.Common.CustomEvents
{
    // The credential dialogs (add to a target, mapping, add or edit a credential) and the credentials refresh.

    public class CredentialConfigurationEvent
    {
        /// <summary>
        /// The kind of row this id names is given by CredentialConfigurationType.
        /// </summary>
        public long Id { get; set; }
        public CredentialConfigurationType CredentialConfigurationType { get; set; }
    }

    /// <summary>
    /// Types with no members carry no data; publishing the type is the whole message.
    /// </summary>
    public class ModalDialogCredentialAddEvent
    {
    }

    public class ModalDialogCredentialCancelEvent
    {
    }

    public class CredentialMappingModalDialogEvent
    {
        public long Id { get; set; }
        public bool IsVisible { get; set; }
    }

    public class CredentialMappingOkEvent
    {
    }

    public class CredentialMappingCancelEvent
    {
    }

    public class CredentialModalDialogEvent
    {
        public long Id { get; set; }
        public bool IsVisible { get; set; }
    }

    public class CredentialOkEvent
    {
    }

    public class CredentialCancelEvent
    {
    }

    public class UpdateScanningCredentialDataEvent
    {
    }
}
