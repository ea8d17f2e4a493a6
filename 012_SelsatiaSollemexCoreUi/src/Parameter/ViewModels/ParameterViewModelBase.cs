/*
 * Drives the editing of one parameter model for one host. The constructor resolves label and help
 * text through a localization cascade, then subscribes to ObvobexHint changes to keep Visibility
 * and IsReadOnly current. Saving goes through UpdateExecute, which asks the parameter service
 * whether the host can take the change; if it cannot, a confirmation dialog is shown whose
 * callbacks either save or reload. The adoption commands collect hosts from the service and pass
 * them to AdoptValueForHosts in the derived class. The commandFromDialogCalled flag is the state
 * shared between the dialog callbacks and the code waiting on the dialog.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Ui.Parameter.ViewModels
{
    /// <summary>
    /// Base for one editable parameter: resolves a localized label and help text, maps the OBVOBEX hint
    /// to visibility and read-only, and saves or adopts values, confirming first when the service
    /// reports the change as not directly updatable.
    /// </summary>
    public abstract class ParameterViewModelBase : ValidatableBindableBase, IParameterViewModel
    {
        /// <summary>
        /// Reset to false before a dialog is shown and set to true by each of the four dialog
        /// callbacks; UpdateExecute reads it after the dialog closes to tell whether a button
        /// handled the outcome.
        /// </summary>
        private bool commandFromDialogCalled;
        private readonly IRepresentationService representationService;
        private readonly IPackageVariableResolver packageVariableResolver;
        /// <summary>
        /// Builds a fresh dialog for each confirmation; when it is null, no dialog is built.
        /// </summary>
        private readonly Func<IDialogBase> messageDialogCreator;
        private readonly IPackageParameterFinder packageParameterFinder;

        public event EventHandler<NotifyActionPerformedEventArgs> Notification;

        public string ActionMessage
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string ParameterSet { get; }

        public ICommand UpdateCommand { get; protected set; }

        public ICommand AdoptValueForAllCommand { get; }

        public ICommand AdoptValueForCertainCommand { get; }

        public string Label { get; internal set; }

        public string HelpText { get; internal set; }

        public bool ShowHelpText
        {
            get { return !String.IsNullOrEmpty(HelpText); }
        }

        public abstract string ValueTooltip { get; }

        public Visibility Visibility
        {
            get { return Get<Visibility>(); }
            set { Set(value); }
        }

        public bool IsReadOnly
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public string UiRepresentation
        {
            get { return representationService.GetRepresentations(Model); }
        }

        public bool ShowAdoptionMenu
        {
            // The adoption menu is offered for any adoption type except None; the same Adoptable
            // value is passed to CollectParameterHosts to choose the hosts.
            get { return Model.Adoptable != ParameterAdoptionType.None; }
        }

        public IParameterModel Model { get; }

        protected IParameterService ParameterService { get; }

        protected IParameterHostBaseModel HostModel { get; }

        protected string SavedValue { get; set; }

        /// <summary>
        /// The wrapper may be null, which skips both package lookups; otherwise its Value is first
        /// forced by the GetLocalizedParameterProperty call the constructor makes.
        /// </summary>
        protected Lazy<IPackageParameterHostBaseModel> LocalizedParameterHostModel { get; }

        protected ParameterViewModelBase(IParameterHostBaseModel parameterHostModel,
            IParameterModel model,
            IParameterService parameterService,
            IRepresentationService representationService,
            Lazy<IPackageParameterHostBaseModel> localizedPackageParameterHostModel,
            IPackageVariableResolver packageVariableResolver,
            Func<IDialogBase> messageDialogCreator,
            IPackageParameterFinder packageParameterFinder,
            string parameterSet = null)
        {
            this.packageVariableResolver = packageVariableResolver;
            this.messageDialogCreator = messageDialogCreator;
            this.packageParameterFinder = packageParameterFinder;
            LocalizedParameterHostModel = localizedPackageParameterHostModel;

            HostModel = parameterHostModel;
            Model = model;
            ParameterService = parameterService;
            this.representationService = representationService;

            // If the lookup yields null, for example from a package parameter whose Label is null,
            // the model's own Label is used. Help text has no such fallback and can stay null,
            // which hides it through ShowHelpText.
            Label = GetLocalizedParameterProperty<IPackageParameterModelBase>(Model.Id, packageGenericParameterModel => packageGenericParameterModel.Label, Model.Label) ?? Model.Label;
            HelpText = GetLocalizedParameterProperty<IPackageParameterModelBase>(Model.Id, packageGenericParameterModel => packageGenericParameterModel.HelpText, null);

            // Both adoption commands are enabled only while the validation errors container holds
            // no errors.
            AdoptValueForAllCommand = new RelayCommand(ExecuteAdoptValueForAll, CanExecuteAdoptValueForAll);
            AdoptValueForCertainCommand = new RelayCommand(ExecuteAdoptValueForCertain, CanExecuteAdoptValueForCertain);

            ParameterSet = parameterSet;

            // Registered last so the OBVOBEX hint observer sees a fully built instance.
            CreateObservations();
        }

        /// <summary>
        /// The observer calls SetAccessibility with the model whenever the model's ObvobexHint
        /// property changes.
        /// </summary>
        private void CreateObservations()
        {
            var factory = PropertyObserverFactory.CreateStatic<IParameterModel>(Model,
                nameof(IParameterModel.ObvobexHint),
                SetAccessibility);
            factory
            .Register(this);
        }

        protected void OnNotification(NotifyActionPerformedEventArgs e)
        {
            this.Notification?.Invoke(this, e);
        }

        /// <summary>
        /// CanUpdate from the derived class is checked first, then the service's updatability
        /// check. Only a change that is not directly updatable goes through the confirmation
        /// dialog; any other change is saved at once. Being async void, the method returns to its
        /// caller at the first await.
        /// </summary>
        protected async void UpdateExecute(object param)
        {
            if (CanUpdate(param))
            {
                if (!ParameterService.VerifyUpdatability(HostModel, Model))
                {
                    commandFromDialogCalled = false;
                    // The dialog task is awaited, so the flag check below runs after the dialog
                    // closes. If no callback has set the flag, the parameter is reloaded.
                    // A null dialog from a missing creator throws here.
                    await InitializeConfirmSetParameterDialog().ShowDialogAsync();
                    if (!commandFromDialogCalled)
                    {
                        ReloadParameter();
                    }
                }
                else
                {
                    SaveChanges();
                }
            }
        }

        // returns localized property of a parameter
        // hierarchical order is:
        // 1. gen-specific string from package.xml in download-package per Parameter
        // 2. string from package.xml in download-package from Packageblock
        // 3. gen-specific string from package.xml in uploaded package file per Parameter
        // 4. language-specific default provided from KF-Content per Parameter
        // 5. default label/help-text/option label/... in Designer or the set value in general (since language-specific default is from TS)
        protected string GetLocalizedParameterProperty<TParameter>(string parameterId,
            Expression<Func<TParameter, string>> parameterProperty,
            string defaultValue) where TParameter : class, IPackageParameterModelBase
        {
            // The compiled delegate reads the property from package parameters, while the
            // uncompiled expression is passed unchanged to the permanent localization lookup.
            var propertyName = parameterProperty.Compile();
            var parameterHostModel = LocalizedParameterHostModel?.Value;

            if (parameterHostModel != null)
            {
                // A package parameter with the same id wins outright, and its property value is
                // returned as is, even when null, so any fallback is left to the caller.
                var packageParameter = packageParameterFinder.GetParameter(parameterHostModel, parameterId, null) as TParameter;
                if (packageParameter != null)
                {
                    return propertyName(packageParameter);
                }
                else
                {
                    // Without an id match, the search turns to a host parameter whose id appears
                    // as a variable template inside defaultValue. Its property and defaultValue go
                    // to SynchronizeTemplateWithVariable, and that result is returned.
                    var parameterFromHost = GetParameterFromHost<TParameter>(parameterHostModel, defaultValue);
                    if (parameterFromHost != null)
                    {
                        return packageVariableResolver.SynchronizeTemplateWithVariable(propertyName(parameterFromHost), defaultValue);
                    }
                }
            }

            // Reached when there is no localized host or neither package lookup found a parameter;
            // a null result here falls through to defaultValue.
            var parameterFromPermanent = ParameterService.GetPermanentParameterLocalization(parameterId, parameterProperty);

            if (parameterFromPermanent != null)
            {
                return parameterFromPermanent;
            }

            return defaultValue;
        }

        private TPackageParameter GetParameterFromHost<TPackageParameter>(
            IPackageParameterHostBaseModel parameterHostModel,
            string defaultValue)
        {
            // A host implementing both interfaces is searched as a generic host first, and as a
            // sets host only if that search finds nothing.
            if (parameterHostModel is IPackageParameterHostModel packageParameterHostModel)
            {
                var genericParameter = GetGenericParameterFromHost<TPackageParameter>(packageParameterHostModel, defaultValue);
                if (genericParameter != null)
                {
                    return genericParameter;
                }
            }

            if (parameterHostModel is IPackageParameterSetsHostModel packageParameterSetsHostModel)
            {
                var parameterSetsParameter = GetSetsParameterFromHost<TPackageParameter>(packageParameterSetsHostModel, defaultValue);
                if (parameterSetsParameter != null)
                {
                    return parameterSetsParameter;
                }
            }

            return default(TPackageParameter);
        }

        private TPackageParameter GetGenericParameterFromHost<TPackageParameter>(
            IPackageParameterHostModel parameterHostModel,
            string defaultValue)
        {
            // The ids of this host's parameters are given to FindVariableTemplates as the
            // candidates to look for in defaultValue.
            var parameterHostModelPossibleParameterIds = parameterHostModel.Parameter.Select(param => param.Id).ToArray();
            var templates = packageVariableResolver.FindVariableTemplates(defaultValue, parameterHostModelPossibleParameterIds).ToArray();

            // Templates are tried in the order the resolver returns them, and the first one that
            // GetParameter resolves to non-null is used.
            foreach (var templateId in templates)
            {
                var foundParameter = (TPackageParameter)parameterHostModel.GetParameter(templateId);

                if (foundParameter != null)
                {
                    return foundParameter;
                }
            }

            return default(TPackageParameter);
        }

        private TPackageParameter GetSetsParameterFromHost<TPackageParameter>(
            IPackageParameterSetsHostModel parameterHostModel,
            string defaultValue)
        {
            // The sets are searched only when the collection is an IPackageParameterSetModel
            // array; a null ParameterSets or any other collection type yields default.
            var parameterSets = parameterHostModel.ParameterSets?.ParameterSets as IPackageParameterSetModel[];

            if (parameterSets != null)
            {
                // Sets are scanned in order, and within each set the resolver's templates are
                // scanned in order. The first template naming a parameter of type
                // TPackageParameter is returned; a match of another type moves on to the next
                // template.
                foreach (var parameterSet in parameterSets)
                {
                    var parameterSetPossibleParameterIds = parameterSet.Parameters.Select(param => param.Id).ToArray();
                    var templates = packageVariableResolver.FindVariableTemplates(defaultValue, parameterSetPossibleParameterIds).ToArray();

                    foreach (var templateId in templates)
                    {
                        // FirstOrDefault gives null when no parameter has this id, and the type
                        // check below rejects null, so a missing id simply moves on.
                        var methods = (from parameter in parameterSet.Parameters
                                       where templateId.Equals(parameter.Id)
                                       select parameter)
                                       .FirstOrDefault();

                        if (methods is TPackageParameter)
                        {
                            return (TPackageParameter)((object)methods);
                        }
                    }
                }
            }

            return default(TPackageParameter);
        }

        private IDialogBase InitializeConfirmSetParameterDialog()
        {
            // The confirm button saves and sets the flag; the cancel button closes the dialog,
            // restores SavedValue and sets the flag.
            return InitializeConfirmDialog(
                Resources.Resources.ParameterChangeConfirmationTitle,
                string.Format(Resources.Resources.ParameterChangeConfirmationContent, Label),
                dialog => (MessageDialogCommand command) => ContinueParameterChanges(),
                dialog => (MessageDialogCommand command) => CloseDialogAndReloadParameter(dialog, command));
        }

        private IDialogBase InitializeConfirmAdoptParameterDialog(IEnumerable<IParameterHostBaseModel> hosts)
        {
            return InitializeConfirmDialog(
                Resources.Resources.ParameterAdoptConfirmationTitle,
                string.Format(Resources.Resources.ParameterAdoptConfirmationContent, Label),
                dialog => (MessageDialogCommand command) => ContinueAdoptParameter(hosts),
                dialog => (MessageDialogCommand command) => CloseDialog(dialog, command));
        }

        /// <summary>
        /// confirm and cancel are factories that receive the created dialog, so each resulting
        /// button action can refer to the dialog it belongs to, as the cancel actions do to close
        /// it. The confirm button is added first, then Cancel.
        /// </summary>
        private IDialogBase InitializeConfirmDialog(string title, string content, Func<IDialogBase, Action<MessageDialogCommand>> confirm, Func<IDialogBase, Action<MessageDialogCommand>> cancel)
        {
            var confirmDialog = messageDialogCreator?.Invoke();
            if (confirmDialog != null)
            {
                confirmDialog.Title = title;
                confirmDialog.Content = content;

                confirmDialog.Commands.Add(new MessageDialogCommand(confirm(confirmDialog), Resources.Resources.ParameterChangeConfirmationOk, true));
                confirmDialog.Commands.Add(new MessageDialogCommand(cancel(confirmDialog), Resources.Resources.Cancel, false));

                return confirmDialog;
            }

            return null;
        }

        /// <summary>
        /// Setting the flag keeps UpdateExecute from reverting the model to SavedValue once the
        /// dialog closes.
        /// </summary>
        private void ContinueParameterChanges()
        {
            SaveChanges();
            commandFromDialogCalled = true;
        }

        private void CloseDialogAndReloadParameter(IDialogBase messageDialog, MessageDialogCommand dialogCommand)
        {
            messageDialog.Close(dialogCommand);
            ReloadParameter();
            commandFromDialogCalled = true;
        }

        /// <summary>
        /// The hosts are copied into an array because AdoptValueForHosts takes a params array.
        /// </summary>
        private void ContinueAdoptParameter(IEnumerable<IParameterHostBaseModel> hosts)
        {
            AdoptValueForHosts(hosts.ToArray());
            commandFromDialogCalled = true;
        }

        private void CloseDialog(IDialogBase messageDialog, MessageDialogCommand dialogCommand)
        {
            messageDialog.Close(dialogCommand);
            commandFromDialogCalled = true;
        }

        /// <summary>
        /// This class never assigns SavedValue, so the value restored here is whatever the derived
        /// class last stored.
        /// </summary>
        private void ReloadParameter()
        {
            // Set 'UI value' with saved one and update bindings
            Model.SetValue(SavedValue);
            UpdateValueProperty();
        }

        private void SaveChanges()
        {
            // save the new value only when changes are accepted
            ParameterService.UpdateAndSave(HostModel, Model);
        }

        /// <summary>
        /// Called after a reload so the derived class can refresh its bound value from the model.
        /// </summary>
        protected abstract void UpdateValueProperty();

        /// <summary>
        /// This derived-class gate runs first in UpdateExecute; returning false skips both saving
        /// and confirmation.
        /// </summary>
        protected abstract bool CanUpdate(object param);

        private bool CanExecuteAdoptValueForAll(object obj)
        {
            return !ErrorsContainer.HasErrors;
        }

        private void ExecuteAdoptValueForAll(object obj)
        {
            // Hosts are collected once into an array, so the updatability check and the adoption
            // run over the same hosts. For example, with three hosts of which one fails
            // VerifyUpdatability, All returns false, the dialog is shown, and confirming adopts
            // the value into all three.
            var parameterHosts = ParameterService.CollectParameterHosts(HostModel, Model.Adoptable).ToArray();
            var needsConfirmation = !parameterHosts.All(host => ParameterService.VerifyUpdatability(host, Model));

            if (needsConfirmation)
            {
                commandFromDialogCalled = false;
                // The dialog task is not awaited, so the method returns while the dialog is open,
                // and adoption happens only in the confirm callback.
                InitializeConfirmAdoptParameterDialog(parameterHosts).ShowDialogAsync();
            }
            else
            {
                AdoptValueForHosts(parameterHosts);
            }
        }

        /// <summary>
        /// Implemented by derived classes; the direct adoption paths and the adoption dialog's
        /// confirm action all end here.
        /// </summary>
        protected abstract void AdoptValueForHosts<THost>(params THost[] hosts) where THost : class, IParameterHostBaseModel;

        private bool CanExecuteAdoptValueForCertain(object obj)
        {
            return !ErrorsContainer.HasErrors;
        }

        /// <summary>
        /// Unlike adopting for all, this path skips the updatability check and any confirmation,
        /// adopting directly into the same collected hosts.
        /// </summary>
        private void ExecuteAdoptValueForCertain(object obj)
        {
            var parameterHosts = ParameterService.CollectParameterHosts(HostModel, Model.Adoptable).ToArray();
            AdoptValueForHosts(parameterHosts);
        }

        private void SetAccessibility(IParameterModel parameterModel)
        {
            // Only Hide collapses the field and only ReadOnly locks it; any other hint makes it
            // visible and editable.
            Visibility = parameterModel.ObvobexHint == ObvobexHintEnum.Hide ? Visibility.Collapsed : Visibility.Visible;
            IsReadOnly = parameterModel.ObvobexHint == ObvobexHintEnum.ReadOnly;
        }
    }
}
