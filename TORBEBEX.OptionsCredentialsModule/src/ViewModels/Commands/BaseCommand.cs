/*
 * WPF commands behind the credentials screen's buttons. BaseCommand holds the shared service,
 * reports every command as executable, and turns the command parameter, expected to be an IList of
 * rows, into a typed list. The remove commands delete each selected row with a non-zero Id through
 * the service. They then publish UpdateScanningCredentialDataEvent so the view model reloads both
 * grids. The edit and set-credentials commands change no data; they publish events carrying the Id
 * of the first or only selected row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using TORBEBEX.ApplicationLogger;
using TORBEBEX.Desktop.Common;
using TORBEBEX.Desktop.Common.CustomEvents;
using TORBEBEX.OptionsCredentialsModule.Services;
using ServiceStack.Text;

namespace TORBEBEX.OptionsCredentialsModule.ViewModels.Commands
{
    public abstract class BaseCommand : ICommand
    {
        protected readonly IOptionsCredentialsService Service;

        protected BaseCommand(IOptionsCredentialsService service)
        {
            Service = service;
        }

        protected IList<T> ConvertListEntities<T>(object param)
        {
            // A parameter that is not an IList gives null. An IList holding items of another type
            // makes Cast throw an InvalidCastException once ToList enumerates it.
            return (param as IList)?.Cast<T>().ToList();
        }

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            // Always true, so bound buttons stay enabled; selection checks happen inside each
            // Execute instead.
            return true;
        }

        public event EventHandler CanExecuteChanged
        {
            // Forwarding to CommandManager.RequerySuggested lets WPF ask CanExecute again on its
            // own requery, without these commands raising the event themselves.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Does nothing unless overridden, and every command in this file overrides it.
        /// </summary>
        public virtual void Execute(object parameter) { }

        #endregion
    }

    #region Credentials

    public class CredentialRemover : BaseCommand
    {
        public CredentialRemover(IOptionsCredentialsService service) : base(service)
        {
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(CredentialRemover)} - Finished");
        }

        public override void Execute(object parameter)
        {
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(Execute)} - Started");

            if (parameter != null && Service != null)
            {
                var entities = ConvertListEntities<Credential>(parameter);
                foreach (var entity in entities)
                {
                    // Rows with Id 0 are skipped. The bool from CredentialRemove is not checked,
                    // so a failed delete does not stop the remaining rows.
                    if (!entity.Id.Equals(0))
                        Service.CredentialRemove(entity);
                }

                // Published once after the loop, even when every row was skipped, so listeners
                // reload a single time per click.
                CurrentApplication.EventSystem.Publish(new UpdateScanningCredentialDataEvent());
            }

            TorbebexLogger.GetLogger.Debug($"Method: {nameof(Execute)} - Finished");
        }
    }

    #endregion

    #region Mapping

    public class MappingRemover : BaseCommand
    {
        public MappingRemover(IOptionsCredentialsService service) : base(service)
        {
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(MappingRemover)} - Started");

            TorbebexLogger.GetLogger.Debug($"Method: {nameof(MappingRemover)} - Finished");
        }

        public override void Execute(object parameter)
        {
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(Execute)} - Started");

            if (parameter != null && Service != null)
            {
                var entities = ConvertListEntities<Mapping>(parameter);
                foreach (var entity in entities)
                {
                    // Each call removes every link of the row's scanning method, so one selected
                    // row can delete several stored links.
                    if (!entity.Id.Equals(0))
                        Service.MappingRemove(entity);
                }

                CurrentApplication.EventSystem.Publish(new UpdateScanningCredentialDataEvent());
            }

            TorbebexLogger.GetLogger.Debug($"Method: {nameof(Execute)} - Finished");
        }
    }

    public class MappingUpdater : BaseCommand
    {
        public MappingUpdater(IOptionsCredentialsService service) : base(service)
        {
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(MappingUpdater)} - Started");
            // Dump is the ServiceStack.Text extension that writes the service object out as text
            // for the trace log.
            TorbebexLogger.GetLogger.Trace($"Method: {nameof(MappingUpdater)}- Parameters {service.Dump()}");
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(MappingUpdater)} - Finished");
        }

        public override void Execute(object parameter)
        {
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(Execute)} - Started");

            if (parameter != null && Service != null)
            {
                var entities = ConvertListEntities<Mapping>(parameter);
                // Only the first selected row is used; an empty list publishes nothing.
                var entity = entities?.FirstOrDefault();

                if (entity != null)
                    CurrentApplication.EventSystem.Publish(new CredentialMappingModalDialogEvent { Id = entity.Id, IsVisible = true });
            }

            TorbebexLogger.GetLogger.Debug($"Method: {nameof(Execute)} - Finished");
        }
    }
    #endregion

    #region AddCredential

    public class CredentialEditor : BaseCommand
    {
        public CredentialEditor(IOptionsCredentialsService service) : base(service) { }

        public override void Execute(object parameter)
        {
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(CredentialEditor)} - Started");
            // A null parameter or a null service falls to the else branch, which opens the dialog
            // with Id 0. Otherwise the first row's Id is sent, and an empty list opens nothing.
            if (parameter != null && Service != null)
            {
                var entities = ConvertListEntities<Credential>(parameter);

                var entity = entities?.FirstOrDefault();

                if (entity != null)
                    CurrentApplication.EventSystem.Publish(new CredentialModalDialogEvent { Id = entity.Id, IsVisible = true });
            }
            else
            {
                CurrentApplication.EventSystem.Publish(new CredentialModalDialogEvent { Id = 0, IsVisible = true });
            }

            TorbebexLogger.GetLogger.Debug($"Method: {nameof(CredentialEditor)} - Finished");
        }
    }

    #endregion

    public class ScanningMappingAddCredential : BaseCommand
    {
        public ScanningMappingAddCredential(IOptionsCredentialsService service) : base(service)
        {
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(ScanningMappingAddCredential)} - Started");

            TorbebexLogger.GetLogger.Debug($"Method: {nameof(ScanningMappingAddCredential)} - Finished");
        }

        public override void Execute(object parameter)
        {
            TorbebexLogger.GetLogger.Debug($"Method: {nameof(Execute)} - Started");

            if (parameter != null && Service != null)
            {
                var entities = ConvertListEntities<Mapping>(parameter);
                // Exactly one row is required: zero or two or more rows show the warning dialog,
                // and a single row with Id 0 publishes nothing.
                if (entities.Count.Equals(1))
                {
                    var entity = entities.FirstOrDefault();

                    if (!entity.Id.Equals(0))
                        CurrentApplication.EventSystem.Publish(new CredentialConfigurationEvent { Id = entity.Id, CredentialConfigurationType = CredentialConfigurationType.ScanningMappings });
                }
                else
                {
                    CurrentApplication.EventSystem.Publish(new ModalDialogEvent { DialogType = ModalDialogType.Warning, Title = "Set credentials", Message = "Please select only one single row." });
                }
            }

            TorbebexLogger.GetLogger.Debug($"Method: {nameof(Execute)} - Finished");
        }
    }
}
