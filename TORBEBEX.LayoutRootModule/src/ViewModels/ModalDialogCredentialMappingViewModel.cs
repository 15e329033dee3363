/*
 * Backs a dialog for choosing a mapping type and a domain for a scanning method's credential
 * mapping. On construction it loads a CredentialMappingEntity for MappingEntityId 0 from the
 * credential service and copies its type list, domain list and selected names into bindable
 * properties. Choosing another type goes through UpdateCredentialMappingDomains, which reloads the
 * domain list and takes the name of the selected domain. AddScanningMethodCredentialMapping then
 * adds or updates the mapping depending on the MappingId of the loaded entity and announces the
 * change with an event; the Ok and Cancel commands only publish events.
 */
#region Usings

using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.LayoutRootModule.Services;
using ServiceStack.Text;

#endregion

namespace TORBEBEX.LayoutRootModule.ViewModels
{
    /// <summary>
    /// A selectable item with an id and a display name, used for both mapping types and domains;
    /// IsSelected is what UpdateCredentialMappingDomains searches for to find the chosen domain.
    /// </summary>
    public class MappingEntitty
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public bool IsSelected { get; set; }

        public MappingEntitty()
        {
        }
    }

    public class ModalDialogCredentialMappingViewModel : BindableBase
    {
        #region Fields

        private readonly ICredentialService _service;
        private List<MappingEntitty> _credentialMappingTypes;
        private List<MappingEntitty> _credentialMappingDomains;
        private string _domainName;
        private long _mappingEntityId;
        private string _mappingTypeName;
        /// <summary>
        /// Holds the last loaded entity; its MappingId decides between add and update in
        /// AddScanningMethodCredentialMapping, so InitializeData must have filled it before that
        /// call.
        /// </summary>
        private CredentialMappingEntity _credentialMappingEntity;

        #endregion

        #region Constructor

        public ModalDialogCredentialMappingViewModel()
        {
            TorbebexLogger.GetLogger.Debug("Method: ModalDialogCredentialMappingViewModel - Started");
            // MappingEntityId is set before InitializeData reads it, so the constructor always
            // loads the entity for id 0.
            MappingEntityId = 0;
            SelectAddButtonCommand = new DelegateCommand(OnSelectAddButtonCommand);
            SelectCancelButtonCommand = new DelegateCommand(OnSelectCancelButtonCommand);
            // The service must exist before InitializeData, which calls it straight away.
            _service = new CredentialService();
            InitializeData();
            TorbebexLogger.GetLogger.Debug("Method: ModalDialogCredentialMappingViewModel - Finished");
        }

        #endregion

        #region Methods

        /// <summary>
        /// Fetches the entity for the current MappingEntityId and copies its four values into the
        /// properties. Setting MappingEntityId on its own loads nothing, so a caller that opens an
        /// existing mapping sets the id and then calls this again.
        /// </summary>
        public void InitializeData()
        {
            TorbebexLogger.GetLogger.Debug("Method: InitializeData - Started");
            _credentialMappingEntity = _service.GetCredentialMappingEntity(MappingEntityId);
            CredentialMappingTypes = _credentialMappingEntity.CredentialMappingTypes;
            MappingTypeName = _credentialMappingEntity.SelectedMappingTypeName;
            CredentialMappingDomains = _credentialMappingEntity.CredentialMappingDomains;
            DomainName = _credentialMappingEntity.SelectedDomainName;
            TorbebexLogger.GetLogger.Debug("Method: InitializeData - Finished");
        }

        #endregion

        #region Properties

        public List<MappingEntitty> CredentialMappingTypes
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: CredentialMappingTypes - Started");
                return _credentialMappingTypes;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: CredentialMappingTypes - Started");
                SetProperty(ref _credentialMappingTypes, value);
            }
        }
        public List<MappingEntitty> CredentialMappingDomains
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: CredentialMappingDomains - Started");
                return _credentialMappingDomains;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: CredentialMappingDomains - Started");
                SetProperty(ref _credentialMappingDomains, value);
            }
        }
        public string MappingTypeName
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: MappingTypeName - Started");
                return _mappingTypeName;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: MappingTypeName - Started");
                SetProperty(ref _mappingTypeName, value);
            }
        }
        public string DomainName
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: DomainName - Started");
                return _domainName;
            }

            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: DomainName - Started");
                SetProperty(ref _domainName, value);
            }
        }
        public long MappingEntityId
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: MappingEntityId - Started");
                return _mappingEntityId;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: MappingEntityId - Started");
                SetProperty(ref _mappingEntityId, value);
            }
        }
        #endregion

        #region Commands

        public ICommand SelectAddButtonCommand { get; private set; }
        public ICommand SelectCancelButtonCommand { get; private set; }

        #endregion

        #region Handlers 

        private void OnSelectCancelButtonCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnSelectCancelButtonCommand - Started");
            CurrentApplication.EventSystem.Publish(new CredentialMappingCancelEvent());
            TorbebexLogger.GetLogger.Debug("Method: OnSelectCancelButtonCommand - Finished");
        }

        private void OnSelectAddButtonCommand()
        {
            TorbebexLogger.GetLogger.Debug("Method: OnSelectAddButtonCommand - Started");
            // Only publishes the event; this handler saves nothing itself.
            CurrentApplication.EventSystem.Publish(new CredentialMappingOkEvent());
            TorbebexLogger.GetLogger.Debug("Method: OnSelectAddButtonCommand - Finished");
        }

        public void AddScanningMethodCredentialMapping(long scanningMethodId)
        {
            TorbebexLogger.GetLogger.Debug("Method: AddScanningMethodCredentialMapping - Started");
            // Dump renders the id as readable text for the trace line.
            TorbebexLogger.GetLogger.Trace("Method: AddScanningMethodCredentialMapping - Parameters {0}", scanningMethodId.Dump());
            // A mapping opened for editing (a row id) is changed; otherwise a new one is added.
            if (_credentialMappingEntity.MappingId == 0) _service.AddScanningMethodCredentialMapping(scanningMethodId);
            else _service.UpdateScanningMethodCredentialMapping(_credentialMappingEntity.MappingId, scanningMethodId);
            // Published after either the add call or the update call.
            CurrentApplication.EventSystem.Publish(new UpdateScanningCredentialDataEvent());
            TorbebexLogger.GetLogger.Debug("Method: AddScanningMethodCredentialMapping - Finished");
        }

        public void UpdateCredentialMappingDomains(long mappingTypeId)
        {
            TorbebexLogger.GetLogger.Debug("Method: UpdateCredentialMappingDomains - Started");
            TorbebexLogger.GetLogger.Debug("Method: UpdateCredentialMappingDomains - Parameters {0}", mappingTypeId.Dump());
            // The domain list becomes the scanning methods the service returns for the given
            // mapping type id.
            CredentialMappingDomains = _service.GetScanningMethodsByDiscoveryType(mappingTypeId);
            // The first selected item wins: with A unselected and B and C selected, DomainName
            // becomes "B". If none is selected, DomainName keeps its previous value.
            var selectedDomain = CredentialMappingDomains.FirstOrDefault(x => x.IsSelected);
            if (selectedDomain != null) DomainName = selectedDomain.Name;
            TorbebexLogger.GetLogger.Debug("Method: UpdateCredentialMappingDomains - Finished");
        }
        #endregion
    }
}
