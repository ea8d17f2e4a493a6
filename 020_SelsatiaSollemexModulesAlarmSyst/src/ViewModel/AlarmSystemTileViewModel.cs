/*
 * Supplies the alarm system tile: fixed texts and keys, a command that navigates to the alarm
 * system container, and an enabled state mirrored from the current project's alarm system
 * settings. The constructor builds the command first and then reads the settings once. When
 * settings exist, an observer re-raises IsEnabled whenever IsActive changes.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Resources;
using Prism.Mvvm;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;

public class AlarmSystemTileViewModel : BindableBase, IAlarmSystemTileViewModel, IWeakEventListenerHost
{
    #region Fields

    private readonly ICurrentProjectProvider currentProjectProvider;
    private IAlarmSystemSettingsModel alarmSystemSettingsModel;

    #endregion

    #region Properties

    public Boolean NavigationlessItem => false;

    public String MenuOpenString
    {
        get { return Selsatia.Sollemex.Resources.Resources.MenuOpenString; }
    }

    public String Loading
    {
        get { return Selsatia.Sollemex.Resources.Resources.Loading; }
    }

    public ICommand OpenCommand { get; }

    /// <summary>
    /// False when the project has no alarm system settings; otherwise it follows IsActive.
    /// </summary>
    public bool IsEnabled => this.alarmSystemSettingsModel?.IsActive ?? false;

    public String TileName => Selsatia.Sollemex.Resources.Resources.AlarmSystem;

    public string TileDescription => Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources.AlarmSystemTileDescription;

    /// <summary>
    /// Recomputed on every read from the tile definition for the AlarmSystemScope key.
    /// </summary>
    public int SortIndex => TileviewDefinition.GetSortindex("AlarmSystemScope", "");

    public string IconResourceKey
    {
        get { return "SelsatiaIconTilesAlarmsystem2"; }
    }

    public bool IsFinished { get { return true; } }

    public String ItemKey
    {
        get { return "QuickNavigationAlarm"; }
    }

    public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

    #endregion

    #region Constructor

    public AlarmSystemTileViewModel(INavigationRequestPerformer navigationRequestPerformer,
        ICurrentProjectProvider currentProjectProvider)
    {
        this.currentProjectProvider = currentProjectProvider;

        var navigationParameter = new Dictionary<String, String>
        {
            {"context", NavigationContextTags.Alarm}
        };

        // Navigates to the alarm system container in MiddleRegion, passing the Alarm navigation
        // context tag under the key "context"; the parameter dictionary is built once and reused
        // by every execution.
        this.OpenCommand = new RelayCommand(_ => navigationRequestPerformer.PerformNavigationWithParameters(
            ViewNames.AlarmSystemContainer, "MiddleRegion", null, false, navigationParameter), false);

        this.InitApplicationSettings();
    }

    #endregion

    private void InitApplicationSettings()
    {
        // Settings are read only once, here; if they are null, no observer is created and
        // IsEnabled stays false for this instance.
        alarmSystemSettingsModel = this.currentProjectProvider.GetSystemSettings<IAlarmSystemSettingsModel>();
        if (alarmSystemSettingsModel != null)
        {
            // Registered on this instance as IWeakEventListenerHost; the handler ignores the model
            // argument and only re-raises PropertyChanged for IsEnabled.
            PropertyObserverFactory.CreateStatic(alarmSystemSettingsModel, () => alarmSystemSettingsModel.IsActive, m => this.RaisePropertyChanged(() => IsEnabled, RaisePropertyChanged), false).Register(this);
        }
    }
}
