/*
 * Builds the three first-run wizard steps and saves what the user entered in them. An IP range and
 * a domain or workgroup each become a scanning-method record, and a username and password are
 * saved through a CredentialManagement Credential along with a matching Sensitive record.
 * WizardSave picks which of these saves to run from the wizard's fields and runs them in the order
 * range, domain, credential. It returns false if any save it tried failed, but a failure does not
 * stop the later saves. The local IP is looked up once and cached in _localIp, which both
 * range-default methods share. WizardStep holds each step's display data and a command that
 * publishes a step-selected event.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using Unity;
using Microsoft.Practices.Prism.Commands;
using CredentialManagement;
using TORBEBEX.Core.BOL.Entities;
using TORBEBEX.Core.DAL;
using TORBEBEX.Core.Helpers;
using DiscoveryType = TORBEBEX.Core.BOL.Entities.DiscoveryType;
using Microsoft.Practices.Prism.Logging;
using TORBEBEX.ApplicationLogger;

#endregion

namespace TORBEBEX.LayoutRootModule.Services
{
    /// <summary>
    /// The WizardService class. Constains logic of the Wizard
    /// </summary>
    public class WizardService
    {
        #region Private

        /// <summary>
        /// Cache shared by GetLocalIpFirst and GetLocalIpLast, filled by whichever runs first; a
        /// null or empty lookup leaves it empty, so the next call asks the helper again.
        /// </summary>
        private String _localIp;

        #endregion

        #region Properties

        /// <summary>
        /// The UnityContainer
        /// </summary>
        private IUnityContainer UnityContainer
        {
            // Read through CurrentApplication on every access rather than stored, so it always
            // reflects the container the application holds at that moment.
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: UnityContainer - Started");
                return CurrentApplication.UnityContainer;
            }
        }

        private ILoggerFacade Logger
        {
            get
            {
                TorbebexLogger.GetLogger.Debug("Property GET: Logger - Started");
                // Resolves again on each read and yields null when no container is set.
                return UnityContainer == null ? null : UnityContainer.Resolve<ILoggerFacade>();
            }
        }

        #endregion

        /// <summary>
        /// GetWizardSteps
        /// </summary>
        /// <returns>List of WizardStep</returns>
        public List<WizardStep<UserControl>> GetWizardSteps()
        {
            TorbebexLogger.GetLogger.Debug("Method: GetWizardSteps - Started");
            // Steps are listed in the order A, B, C, with footers "1" to "3". All of them start
            // inactive, disabled and with no body, so the caller must set BodyContent and the
            // active and enabled state.
            var wizardSteps = new List<WizardStep<UserControl>>
                {
                    new WizardStep<UserControl>
                        {
                            WizardStepType = WizardStepType.StepA,
                            HeaderTitle = "Network Assessment Tool - First Run",
                            FooterTitle = "1",
                            ContentTitle = "#1",
                            IsActive = false,
                            IsEnabled = false,
                            BodyContent = null
                        },
                    new WizardStep<UserControl>
                        {
                            WizardStepType = WizardStepType.StepB,
                            HeaderTitle = "Network Assessment Tool - First Run",
                            FooterTitle = "2",
                            ContentTitle = "#2",
                            IsActive = false,
                            IsEnabled = false,
                            BodyContent = null
                        },
                    new WizardStep<UserControl>
                        {
                            WizardStepType = WizardStepType.StepC,
                            HeaderTitle = "Network Assessment Tool - First Run",
                            FooterTitle = "3",
                            ContentTitle = "#3",
                            IsActive = false,
                            IsEnabled = false,
                            BodyContent = null
                        }
                };
            TorbebexLogger.GetLogger.Debug("Method: GetWizardSteps - Finished");
            return wizardSteps;
        }

        /// <summary>
        /// Saves wizard info
        /// </summary>
        /// <param name="wizard">Wizard instance</param>
        /// <returns>Operation result</returns>
        public Boolean WizardSave(Wizard wizard)
        {
            TorbebexLogger.GetLogger.Debug("Method: WizardSave - Started");

            // Starts true and can only turn false. For example, if the range save returns 0 and
            // the domain save succeeds, the domain is still saved and mapped, but the method
            // returns false.
            var result = true;

            var dateTimeHelper = new LocalDateTimeHelper();
            // Read before any save so SaveCredential can update an existing record instead of
            // creating a second one.
            var sensitive = CurrentApplication.GetGlobalSensitive();

            Logger.Log("WizardSave - START", Category.Info, Priority.Medium);

            // Both ends are required; a start address without a finish address saves no range.
            var mustSaveRangeIps = !String.IsNullOrEmpty(wizard.StartIpAddress) && !String.IsNullOrEmpty(wizard.FinishIpAddress);
            // Domain or workgroup text alone is not enough; IsDomainScanEnabled must also be set.
            var mustSaveDomainData = (!String.IsNullOrEmpty(wizard.DomainName) || !String.IsNullOrEmpty(wizard.Workgroup))
                                     && wizard.IsDomainScanEnabled;
            // A skipped credentials step saves none, even when a login was typed before skipping.
            var mustSaveCredentialData = !Sensitive.IsIgnoreStepCredentional
                                         && !String.IsNullOrEmpty(wizard.UserName) && !String.IsNullOrEmpty(wizard.UserPassword);

            if (mustSaveRangeIps)
            {
                // The new id is written back onto the wizard so the caller can see it; a value of
                // 0 or below counts as failure.
                wizard.IpRangeScanningMethodId = SaveIpRange(wizard, dateTimeHelper);
                if (wizard.IpRangeScanningMethodId > 0)
                {
                    // Only a positive id is mapped to the global credential.
                    CurrentApplication.MapToGlobalCredential(wizard.IpRangeScanningMethodId);
                }
                else
                {
                    result = false;
                }
            }

            if (mustSaveDomainData)
            {
                // SaveDomain returns 0 for either of its two create failures, so both lead to
                // result = false here.
                wizard.DomainScanningMethodId = SaveDomain(wizard, dateTimeHelper);
                if (wizard.DomainScanningMethodId > 0)
                {
                    CurrentApplication.MapToGlobalCredential(wizard.DomainScanningMethodId);
                }
                else
                {
                    result = false;
                }
            }

            if (mustSaveCredentialData)
            {
                // Runs last. On success it calls MapAllToGlobalCredential, which comes after the
                // per-method mappings above.
                if (!SaveCredential(wizard, dateTimeHelper, sensitive))
                {
                    result = false;
                }
            }

            Logger.Log("WizardSave - FINISH", Category.Info, Priority.Medium);

            TorbebexLogger.GetLogger.Debug("Method: WizardSave - Finished");

            return result;
        }

        /// <summary>
        /// Gets local IP first
        /// </summary>
        /// <returns>Local IP first</returns>
        public String GetLocalIpFirst()
        {
            TorbebexLogger.GetLogger.Debug("Method: GetLocalIpFirst - Started");

            var localIpHelper = new LocalIpHelper();
            // The helper is queried only on the first call or after an earlier lookup came back
            // empty.
            if (String.IsNullOrEmpty(_localIp))
            {
                _localIp = localIpHelper.GetLocalIpAddress();
            }

            TorbebexLogger.GetLogger.Debug("Method: GetLocalIpFirst - Finished");

            // Passes the cached address to ReplaceIpLastOctet with "1" and returns null instead of
            // an address when no local IP was found.
            return !String.IsNullOrEmpty(_localIp) ? localIpHelper.ReplaceIpLastOctet(_localIp, "1") : null;
        }

        /// <summary>
        /// Gets local IP last
        /// </summary>
        /// <returns>Local IP last</returns>
        public String GetLocalIpLast()
        {
            TorbebexLogger.GetLogger.Debug("Method: GetLocalIpLast - Started");

            var localIpHelper = new LocalIpHelper();
            if (String.IsNullOrEmpty(_localIp))
            {
                _localIp = localIpHelper.GetLocalIpAddress();
            }

            TorbebexLogger.GetLogger.Debug("Method: GetLocalIpLast - Finished");

            // Pairs with GetLocalIpFirst to form the default range, using "255" for the last octet
            // instead of "1".
            return !String.IsNullOrEmpty(_localIp) ? localIpHelper.ReplaceIpLastOctet(_localIp, "255") : null;
        }

        /// <summary>
        /// Gets local domain name
        /// </summary>
        /// <returns>Local domain name</returns>
        public String GetDomainName()
        {
            TorbebexLogger.GetLogger.Debug("Method: GetDomainName - Started");

            var localIpHelper = new LocalIpHelper();

            TorbebexLogger.GetLogger.Debug("Method: GetDomainName - Finished");

            // Not cached, unlike the IP, so every call asks the helper again.
            return localIpHelper.GetLocalDomainName();
        }

        /// <summary>
        /// Gets local workgroup name
        /// </summary>
        /// <returns>Local workgroup name</returns>
        public String GetWorkgroupName()
        {
            TorbebexLogger.GetLogger.Debug("Method: GetWorkgroupName - Started");


            var localIpHelper = new LocalIpHelper();

            TorbebexLogger.GetLogger.Debug("Method: GetWorkgroupName - Finished");

            // Also uncached, so each call performs a fresh lookup.
            return localIpHelper.GetLocalWorkgroupName();
        }

        #region Private Methods

        /// <summary>
        /// Saves ip range
        /// </summary>
        /// <param name="wizard">Wizard instance</param>
        /// <param name="dateTimeHelper">DateTimeHelper instance</param>
        /// <returns>ScanningMethod Id</returns>
        private Int64 SaveIpRange(Wizard wizard, LocalDateTimeHelper dateTimeHelper)
        {
            TorbebexLogger.GetLogger.Debug("Method: SaveIpRange - Started");

            var methodLog = new { wizard, dateTimeHelper };
            // Logs the wizard and helper as an anonymous object at Trace level.
            TorbebexLogger.GetLogger.Trace("Method: SaveIpRange - Parameters {0}", methodLog);

            var target = wizard.StartIpAddress == wizard.FinishIpAddress ? wizard.StartIpAddress : String.Format("{0}-{1}", wizard.StartIpAddress, wizard.FinishIpAddress);

            // The new id is returned unchecked; WizardSave treats a value of 0 or below as
            // failure.
            var result = DataAccess.ScanningMethods.Create(new ScanningMethod
            {
                Target = target,
                DiscoveryType = DiscoveryType.IpRange,
                CreateDate = dateTimeHelper.Now(),
                Description = String.Format("Scanning {0}", target),
                Enabled = true
            });


            TorbebexLogger.GetLogger.Debug("Method: SaveIpRange - Finished");

            return result;
        }

        /// <summary>
        /// Saves domain
        /// </summary>
        /// <param name="wizard">Wizard instance</param>
        /// <param name="dateTimeHelper">DateTimeHelper instance</param>
        /// <returns>ScanningMethod Id</returns>
        private Int64 SaveDomain(Wizard wizard, LocalDateTimeHelper dateTimeHelper)
        {
            TorbebexLogger.GetLogger.Debug("Method: SaveDomain - Started");

            // A domain name wins when both fields are filled. For example, DomainName "corp" with
            // Workgroup "WG" gives a Domain-type method targeting "corp", and the workgroup is
            // ignored.
            var discoveryType = !String.IsNullOrEmpty(wizard.DomainName) ? DiscoveryType.Domain : DiscoveryType.Workgroup;
            var targetName = !String.IsNullOrEmpty(wizard.DomainName) ? wizard.DomainName : wizard.Workgroup;

            // The Domain record is created first because the scanning method stores its DomainId;
            // a workgroup also gets a Domain record.
            var domainId = DataAccess.Domains.Create(new Domain {Name = targetName});
            if (domainId <= 0)
            {
                Logger.Log(String.Format("Failed to create new Domain '{0}'", targetName), Category.Warn, Priority.High);
                // Returns before any scanning method is created.
                return 0;
            }

            var description = String.Format("Scanning {0}", targetName);
            var result = DataAccess.ScanningMethods.Create(new ScanningMethod
            {
                Target = targetName,
                DiscoveryType = discoveryType,
                CreateDate = dateTimeHelper.Now(),
                DomainId = domainId,
                Description = description,
                Enabled = true
            });
            // If this create fails, the Domain record created above stays in place and 0 is
            // returned.
            if (result <= 0)
            {
                Logger.Log(String.Format("Failed to create new Scanning Method '{0}'", description), Category.Warn, Priority.High);
                return 0;
            }


            TorbebexLogger.GetLogger.Debug("Method: SaveDomain - Finished");

            return result;
        }

        /// <summary>
        /// Saves credential
        /// </summary>
        /// <param name="wizard">Wizard instance</param>
        /// <param name="dateTimeHelper">DateTimeHelper instance</param>
        /// <param name="sensitive">Sensitive instance</param>
        /// <returns>Operation result</returns>
        private Boolean SaveCredential(Wizard wizard, LocalDateTimeHelper dateTimeHelper, Sensitive sensitive)
        {
            TorbebexLogger.GetLogger.Debug("Method: SaveCredential - Started");

            // Stays false unless the credential save succeeds.
            var result = false;

            // The target "TORBEBEX_Global" is the same one used for a new Sensitive record below.
            var credentials = new Credential
            {
                Username = wizard.UserName,
                Password = wizard.UserPassword,
                Target = "TORBEBEX_Global",
                Type = CredentialType.Generic
            };
            // The using block disposes the credential when it exits, whether or not the save
            // succeeded.
            using (credentials)
            {
                if (credentials.Save())
                {
                    // An existing Sensitive record is reactivated and gets a fresh CreateDate
                    // instead of a second record being created.
                    if (sensitive != null)
                    {
                        sensitive.CreateDate = DateTime.Now;
                        sensitive.IsActive = true;
                        DataAccess.Sensitives.Update(sensitive);
                    }
                    else
                    {
                        // A new record is created with type Ssh, and the id returned by Create is
                        // written back onto the local object.
                        sensitive = new Sensitive
                        {
                            Target = "TORBEBEX_Global",
                            Description = "Default credentials",
                            CreateDate = dateTimeHelper.Now(),
                            IsActive = true,
                            Type = AccessType.Ssh
                        };

                        sensitive.Id = DataAccess.Sensitives.Create(sensitive);
                    }

                    // Runs only after a successful save, once the Sensitive record exists or has
                    // been updated.
                    CurrentApplication.MapAllToGlobalCredential();

                    result = true;
                }
                else
                {
                    // On this path no database record is created or updated.
                    Logger.Log(String.Format("Failed to save crdentials for '{0}'", wizard.UserName), Category.Warn, Priority.High);
                    result = false;
                }
            }

            TorbebexLogger.GetLogger.Debug("Method: SaveCredential - Finished");

            return result;
        }

        #endregion
    }

    /// <summary>
    /// The WizardStep
    /// Defines structure of the wizard step
    /// </summary>
    /// <typeparam name="T">Type of a wizard step body</typeparam>
    public class WizardStep<T>
    {
        /// <summary>
        /// Wizard step type
        /// </summary>
        public String WizardStepType { get; set; }

        /// <summary>
        /// Step header title which is displayed in the head
        /// </summary>
        public String HeaderTitle { get; set; }

        /// <summary>
        /// Step content title which is displayed in the middle of the main content type
        /// </summary>
        public String ContentTitle { get; set; }

        /// <summary>
        /// Body content of the step
        /// </summary>
        public T BodyContent { get; set; }

        /// <summary>
        /// Step footer title
        /// </summary>
        public String FooterTitle { get; set; }

        /// <summary>
        /// Determines whether the step is active or not
        /// </summary>
        public Boolean IsActive { get; set; }

        /// <summary>
        /// Determines whether the step is enabled or not
        /// </summary>
        public Boolean IsEnabled { get; set; }

        /// <summary>
        /// Command for setting current wizard step active
        /// </summary>
        public ICommand SetActiveCommand { get; set; }

        /// <summary>
        /// Determines whether is step valid or not
        /// </summary>
        public virtual Boolean IsStepValid()
        {
            // The base step is never valid; derived step types override this to report their own
            // state.
            return false;
        }

        /// <summary>
        /// WizardStep constructor. Makes initial setup.
        /// </summary>
        public WizardStep()
        {
            TorbebexLogger.GetLogger.Debug("Method: WizardStep - Started");

            // Created in every step's constructor, so each instance has its own command.
            SetActiveCommand = new DelegateCommand<Object>(commandParameterObject =>
            {
                // Only a WizardStep<UserControl> parameter publishes; any other parameter,
                // including null, does nothing.
                if (commandParameterObject is WizardStep<UserControl>)
                {
                    var wizardStep = commandParameterObject as WizardStep<UserControl>;
                    // Only the step type string is sent, so subscribers identify the selected step
                    // by that value alone.
                    CurrentApplication.EventSystem.Publish(
                        new WizardStepSelectedEvent { WizardStepType = wizardStep.WizardStepType });
                }
            });

            TorbebexLogger.GetLogger.Debug("Method: WizardStep - Finished");
        }
    }
}
