/*
 * Holds the state shown by the commissioning header button: whether any system setting is active
 * and whether the last commissioning ended with errors or warnings. The constructor subscribes to
 * three aggregator events. The view model rebuilds its setting observers whenever a project is
 * opened, and it opens the commissioning popup on a view lock change if the window is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;
using ISystemSettingsService = Selsatia.Sollemex.Core.Contracts.ISystemSettingsService;

namespace Selsatia.Sollemex.Core.Commissioning
{
    /// <summary>
    /// ViewModel of the Commissioning Button in the header which opens the Commissioning and show the SystemSettingState
    /// </summary>
    public class OpenedProjectCommissioningButtonViewModel : NotifyBindableBase, IOpenedProjectCommissioningButtonViewModel
    {
        private readonly IEnumerable<ISystemSettingsService> systemSettingsServices;

        /// <summary>
        /// One observer per registered system setting, disposed and cleared before each rebuild so
        /// observers from an earlier registration stop updating the button.
        /// </summary>
        private readonly WeakEventListenerCollection systemSettingsObservers = new WeakEventListenerCollection();

        public OpenedProjectCommissioningButtonViewModel(IViewController viewController, IEventAggregator eventAggregator, IEnumerable<ISystemSettingsService> systemSettingsServices)
        {
            this.systemSettingsServices = systemSettingsServices;
            ViewController = viewController;

            eventAggregator.GetEvent<CommissioningFinishedStatusEvent>().Subscribe(SetWarningLevel);
            eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(_ => RegisterSystemSettings());
            eventAggregator.GetEvent<CommissioningViewLockChanged>().Subscribe(ShowCommissioningPopup);

            // Registers once right away, without waiting for an OpenedProjectEvent.
            RegisterSystemSettings();
        }

        public IViewController ViewController { get; }

        public bool AnySystemSettingActive
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool HasErrors
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool HasWarnings
        {
            get => Get<bool>();
            set => Set(value);
        }

        public void ShowCommissioningPopup()
        {
            if (!ViewController.IsCommissioningWindowOpen)
            {
                ViewController.OpenCommissioningPopup();
            }
        }

        public override void Dispose()
        {
        }

        private void EnableDisableButton(List<ISystemSettingsModel> settings)
        {
            // Null settings count as inactive; for example settings whose IsActive values are
            // false and true, plus a null entry, give true.
            AnySystemSettingActive = settings.Any(s => s?.IsActive == true);
        }

        private void SetWarningLevel(SelsatiaEventArgs commissioningStatus)
        {
            // The payload is cast to CommissioningFinishedStatusEventArgs, so any other argument
            // type throws InvalidCastException. Error or Warning sets exactly one flag, and any
            // other status clears both.
            HasErrors = ((CommissioningFinishedStatusEventArgs)commissioningStatus).CommissioningFinishedStatus == CommissioningStatus.Error;
            HasWarnings = ((CommissioningFinishedStatusEventArgs)commissioningStatus).CommissioningFinishedStatus == CommissioningStatus.Warning;
        }

        private void RegisterSystemSettings()
        {
            systemSettingsObservers.DisposeItemsAndClear();

            // Both flags are reset on every registration, including each newly opened project.
            HasErrors = false;
            HasWarnings = false;

            // Snapshot of the services' settings at registration time. Each observer re-evaluates
            // the whole list, so a change to any one setting recomputes AnySystemSettingActive
            // across all of them.
            var settings = systemSettingsServices.Select(s => s.SystemSettings).ToList();
            foreach (var systemSetting in settings)
            {
                systemSettingsObservers.Add(
                    PropertyObserverFactory.CreateStatic(
                        systemSetting,
                        () => systemSetting.IsActive,
                        _ => EnableDisableButton(settings),
                        true));
            }
        }
    }
}
