/*
 * Represents one editable IP address range for data binding. It holds a start and end address plus
 * scan settings, and it can take an edit snapshot and roll back to it. It raises change
 * notifications for the two address properties and validates them through the string indexer. Each
 * indexer read checks one address and stores the result in a flag. The whole range is checked, and
 * events are published to the application event system, only when both flags are true, so the
 * range check needs StartIp and EndIp to have each been validated at least once.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Core.Helpers;
using TORBEBEX.Desktop.Common;
using CustomEvents = TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.Desktop.Common.ValidationRules;

namespace TORBEBEX.OptionsScanningMethodsModule.Services
{
    public class IpAddressRange : IEditableObject, INotifyPropertyChanged, IDataErrorInfo
    {
        #region Properties

        public long Id { get; set; }

        public bool IsEnabled { get; set; } // enabled-disabled range

        private string _startIp;
        public string StartIp
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: StartIp - Called");
                return _startIp;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: StartIp - Called");
                TorbebexLogger.GetLogger.Trace("Property SET: StartIp - Parameter {0}", value);
                // Assigning the same value returns early, so no PropertyChanged is raised for a
                // value that did not change.
                if (_startIp == value)
                    return;
                _startIp = value;
                OnPropertyChanged("StartIp");
            }
        }

        private string _finishIp;
        public string EndIp
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: EndIp - Called");
                return _finishIp;
            }
            set
            {
                TorbebexLogger.GetLogger.Debug("Property SET: EndIp - Called");
                TorbebexLogger.GetLogger.Trace("Property SET: EndIp - Parameter {0}", value);
                // Unlike StartIp, this setter stores the value and raises PropertyChanged on every
                // assignment, even when the value is the same.
                _finishIp = value;
                OnPropertyChanged("EndIp");
            }
        }

        public string DescriptionShort { get; set; } //short description 

        public string Description { get; set; } // description

        public int Timeout { get; set; } // response wait timeout

        public bool IsPingEnable { get; set; } // is ping enabled

        public bool IsWindowsEnable { get; set; } // is windows enabled

        public string CredentialsShort { get; set; } // credentials short description

        public string Credentials { get; set; } // credentials

        #endregion

        #region Instantiation
        /// <summary>
        /// Starts every string property as empty and every flag as false. IsPingEnable is not
        /// assigned here, so it keeps its default of false.
        /// </summary>
        public IpAddressRange()
        {
            TorbebexLogger.GetLogger.Debug("Method: IpAddressRange - Started");
            Id = 0;
            IsEnabled = false;
            // These go through the setters. StartIp changes from null to empty and raises
            // PropertyChanged, but no handler can be attached yet.
            StartIp = string.Empty;
            EndIp = string.Empty;
            DescriptionShort = string.Empty;
            Description = string.Empty;
            Timeout = 0;
            IsWindowsEnable = false;
            CredentialsShort = string.Empty;
            Credentials = string.Empty;
            TorbebexLogger.GetLogger.Debug("Method: IpAddressRange - Finished");
        }

        #endregion

        #region IEditableObject members

        /// <summary>
        /// Backup copy for IpAddressRange
        /// </summary>
        private IpAddressRange backupCopy;
        /// <summary>
        /// Begin editing IpAddressRange object
        /// </summary>
        private bool inEdit;

        public void BeginEdit()
        {
            TorbebexLogger.GetLogger.Debug("Method: BeginEdit - Started");
            // A second BeginEdit while already editing is ignored, so the backup keeps the values
            // from the first call.
            if (inEdit) return;
            inEdit = true;
            // MemberwiseClone makes a shallow copy. Every backed-up property is a value type or an
            // immutable string, so later edits to this object do not change the snapshot.
            backupCopy = this.MemberwiseClone() as IpAddressRange;
            TorbebexLogger.GetLogger.Debug("Method: BeginEdit - Finished");
        }
        /// <summary>
        /// Cancels editing IpAddressRange object and Reverts values to backupCopy object 
        /// </summary>
        public void CancelEdit()
        {
            TorbebexLogger.GetLogger.Debug("Method: CancelEdit - Started");
            // Without an active edit there is no backup to restore, so the call does nothing.
            if (!inEdit) return;
            inEdit = false;
            Id = backupCopy.Id;
            // Restoring through the setters raises PropertyChanged for StartIp when its value
            // differs, and for EndIp always. The two validity flags are not restored; they keep
            // whatever the last validation set.
            StartIp = backupCopy.StartIp;
            EndIp = backupCopy.EndIp;
            IsEnabled = backupCopy.IsEnabled;
            DescriptionShort = backupCopy.DescriptionShort;
            Description = backupCopy.Description;
            Timeout = backupCopy.Timeout;
            IsPingEnable = backupCopy.IsPingEnable;
            IsWindowsEnable = backupCopy.IsWindowsEnable;
            CredentialsShort = backupCopy.CredentialsShort;
            Credentials = backupCopy.Credentials;
            TorbebexLogger.GetLogger.Debug("Method: CancelEdit - Finished");
        }
        /// <summary>
        /// Pushes changes from IpAddressRange object
        /// </summary>
        public void EndEdit()
        {
            TorbebexLogger.GetLogger.Debug("Method: EndEdit - Started");
            if (!inEdit) return;
            inEdit = false;
            // Dropping the snapshot keeps the edited values, and a later CancelEdit returns early
            // because inEdit is false.
            backupCopy = null;
            TorbebexLogger.GetLogger.Debug("Method: EndEdit - Finished");
        }
        #endregion

        #region INotifyPropertyChanged members

        /// <summary>
        /// Event handler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Method invokes after any property was changed
        /// </summary>
        /// <param name="propertyName">Property name</param>
        private void OnPropertyChanged(string propertyName)
        {
            TorbebexLogger.GetLogger.Debug("Method: OnPropertyChanged - Started");
            TorbebexLogger.GetLogger.Trace("Method: OnPropertyChanged - Parameter {0}", propertyName);
            // When no handler is attached the event is null, so the check avoids invoking a null
            // delegate.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            TorbebexLogger.GetLogger.Debug("Method: OnPropertyChanged - Finished");
        }

        #endregion

        #region IDataErrorInfo Members

        /// <summary>
        /// These flags persist between calls because each Validate call checks only one address.
        /// Both start as false.
        /// </summary>
        private bool _isStartIpAddressValid;
        private bool _isFinishIpAddressValid;

        /// <summary>
        /// Indexer to get validation results
        /// </summary>
        /// <param name="columnName">Property name</param>
        /// <returns>Empty string if property is valid, an error text if failed</returns>
        public string this[string columnName]
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: {0} - Called", columnName);
                // Every read of the indexer runs the full validation, including its event
                // publishing.
                return Validate(columnName);
            }
        }

        /// <summary>
        /// The setter is private and is never called in this class, so Error stays null.
        /// </summary>
        public string Error
        {
            get;
            private set; }

        /// <summary>
        /// Performs validation
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <returns>Empty string if property is valid, an error text if failed</returns>
        private string Validate(string propertyName)
        {
            TorbebexLogger.GetLogger.Debug("Method: Validate - Started");
            TorbebexLogger.GetLogger.Trace("Method: Validate - Parameter {0}", propertyName);

            string error = string.Empty;

            bool startValidness;
            bool endValidness;

            // Any property name other than StartIp or EndIp matches no case. It leaves the flags
            // unchanged, still reaches the range check below and returns an empty error unless the
            // range check fails.
            switch (propertyName)
            {
                case "StartIp":
                    // A null, empty or whitespace address fails before the regex runs.
                    startValidness = !string.IsNullOrWhiteSpace(StartIp) && Regex.IsMatch(StartIp, RegExValidationRules.IpAddress);
                    if (!startValidness)
                    {
                        error = "Please set correct Start IP address";
                        _isStartIpAddressValid = false;
                    }
                    else
                    {
                        _isStartIpAddressValid = true;
                    }
                    break;
                case "EndIp":
                    endValidness = !string.IsNullOrWhiteSpace(EndIp) && Regex.IsMatch(EndIp, RegExValidationRules.IpAddress);
                    if (!endValidness)
                    {
                        error = "Please set correct End IP address";
                        _isFinishIpAddressValid = false;
                    }
                    else
                    {
                        _isFinishIpAddressValid = true;
                    }
                    break;
            }

            // Example: StartIp has been validated as correct but EndIp has not been queried yet.
            // Its flag is still false, so the else branch publishes CanExecute = false and no
            // range check runs.
            if (_isStartIpAddressValid && _isFinishIpAddressValid)
            {
                bool rangeValidness = LocalIpHelper.IsIpAddressRangeValid(StartIp, EndIp);
                if (!rangeValidness)
                {
                    // This message replaces any empty error, so whichever address is being
                    // validated returns it. When both addresses are well formed but the range is
                    // rejected, queries for StartIp and for EndIp both get this same text.
                    error = "Please set correct IP address range.";
                    CurrentApplication.EventSystem.Publish(new CustomEvents.CustomStringEvent() { Message = error, IsErrorMessage = true });
                }
                else
                {
                    // On a valid range, a non-error message carrying the current date as a long
                    // date string is published.
                    CurrentApplication.EventSystem.Publish(new CustomEvents.CustomStringEvent() { Message = DateTime.Now.ToLongDateString(), IsErrorMessage = false });
                }
                // CanExecute follows the range result, so subscribers can enable or disable their
                // update action from it.
                CurrentApplication.EventSystem.Publish(new CustomEvents.IpAddressRangeUpdaterEvent() { CanExecute = rangeValidness });
            }
            else
                CurrentApplication.EventSystem.Publish(new CustomEvents.IpAddressRangeUpdaterEvent() { CanExecute = false });

            TorbebexLogger.GetLogger.Debug("Method: Validate - Finished");
            // An empty string means the queried property passed both its own check and, when it
            // ran, the range check.
            return error;
        }
        #endregion
    }
}
