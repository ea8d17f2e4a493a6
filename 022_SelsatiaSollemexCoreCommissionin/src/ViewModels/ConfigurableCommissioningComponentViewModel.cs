/*
 * Shows one configurable commissioning component as a bindable tree item, taking its name, type,
 * category, icon and status from the wrapped model. The constructor fills in type and icon from
 * the model details and lets the category/type service overwrite Category and LocalizedType
 * through callbacks. It then registers observers on the model's Result, on the State of the
 * configuration-state object, and on Name. Result and State changes both run UpdateStatus, which
 * rebuilds the status text, error icon and last-configuration time from the model's current state.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Windows;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Device;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Items;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Commissioning.ViewModels
{
    internal class ConfigurableCommissioningComponentViewModel : NotifyBindableBase, IConfigurableCommissioningComponentViewModel
    {
        /// <inheritdoc />
        public bool IsSelectable { get; } = true;
        public ConfigurableCommissioningComponentViewModel(IConfigurableCommissioningComponent model,
            IVisualizationIconResolver iconResolver, ISetCategoryAndTypeService setCategoryAndTypeService)
        {
            Model = model;
            // The raw type identifier is only a starting value: the LocalizedType callback passed
            // to SetCategoryAndType below replaces it when that service calls it.
            LocalizedType = model?.Details?.TypeUrn;
            Icon = iconResolver.GetIconResourceKey(model?.Details?.IconId);

            setCategoryAndTypeService.SetCategoryAndType(model?.Details, category =>
            {
                Category = category;
            }, type =>
            {
                LocalizedType = type;
            }, this);

            PropertyObserverFactory.CreateStatic(
                Model,
                () => Model.Result,
                _ =>
                {
                    UpdateStatus();
                })
                .Register(this);            
                        
            // The observer watches the configuration-state object returned at construction time,
            // while UpdateStatus fetches the state again on every run.
            var configurationInformation = Model.GetConfigurationState();
            PropertyObserverFactory.CreateStatic(
                    configurationInformation,
                    () => configurationInformation.State,
                    _ =>
                    {
                        UpdateStatus();
                    })
                .Register(this);

            // Name is a pass-through to Model.Name, so the model's change is forwarded as this
            // view model's own Name notification.
            PropertyObserverFactory.CreateStatic(
                Model,
                nameof(Model.Name),
                _ =>
                {
                    RaisePropertyChanged(nameof(Name));
                },
                false)
                .Register(this);
        }

        /// <inheritdoc />
        public string LocalizedCurrentConfigurationState
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <inheritdoc />
        public DateTime LastConfiguration
        {
            get => Get<DateTime>();
            private set => Set(value);
        }

        /// <inheritdoc />
        public string LocalizedType
        {
            get => Get<string>();
            private set => Set(value);
        }

        /// <inheritdoc />
        public string Category
        {
            get => Get<string>();
            private set => Set(value);
        }

        /// <inheritdoc />
        public bool ShowErrorIcon
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <inheritdoc />
        public string Name => Model.Name;

        /// <summary>
        /// Icon of the visualizationElement
        /// </summary>
        public string Icon { get; set; }

        /// <inheritdoc />
        public IConfigurableCommissioningComponent Model { get; set; }

        /// <inheritdoc />
        public bool IsTreeItemExpanderExpanded { get; set; }

        /// <inheritdoc />
        public bool IsTreeItemSelected { get; set; }

        private void UpdateStatus()
        {
            // Status text and error icon are reset before being recomputed, so values from an
            // earlier run never survive.
            LocalizedCurrentConfigurationState = string.Empty;
            ShowErrorIcon = false;
            ResultLevel? result = Model.Result?.Status;
            var configurationInformation = Model.GetConfigurationState();

            // LastConfiguration changes only when the timestamp parses; an empty or unparsable
            // timestamp keeps the previous value.
            if (DateTime.TryParse(configurationInformation?.Timestamp, out var time))
            {
                LastConfiguration = time.ToUniversalTime();
            }

            // Both Error and Warning results show the error icon; any other level, or no result at
            // all, hides it.
            ShowErrorIcon = result == ResultLevel.Error || result == ResultLevel.Warning;


            // The error detail is shown only once the configuration state has a StateEnum; it is
            // null when the model has no Result.
            LocalizedCurrentConfigurationState = configurationInformation?.StateEnum == null ? string.Empty : Model.Result?.ErrorDetail;
            
            // A null StateEnum matches neither case, so progress is left untouched.
            if (ComponentResultStates.Undefined.Equals(configurationInformation?.StateEnum) || ComponentResultStates.Success.Equals(configurationInformation?.StateEnum))
            {
                // Progress is initialized only while it still holds -1; a component already
                // reporting progress is not reset.
                if (Model.Progress.Equals(-1))
                {
                    Model.SetInitialConfiguringProgress();
                }
            }
        }
    }
}
