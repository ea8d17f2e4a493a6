/*
 * Declares the general-settings page over the shared device setting model. It covers region and
 * time formats, two-trigger time, external call prefix, system language, arming order and
 * automatic configuration, with separate save commands.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using System.Collections.Generic;
    using System.Windows.Input;
    using Contracts;
    using Contracts.Models;
    using Core.Contracts;
    using Prism.Regions;

    /// <summary>
    /// INavigationAware lets the Prism region manager notify this view model when it is navigated
    /// to or from.
    /// </summary>
    public interface IGeneralSettingsViewModel : INavigationAware
    {
        IAlarmSystemDeviceSetting Model { get; }

        ICommand SaveGeneralSettingsCommand { get; }

        /// <summary>
        /// EnableArmingOrder is a command, separate from the settable ArmingOrderEnabled flag.
        /// </summary>
        ICommand EnableArmingOrder { get; }

        ICommand SaveTwoTriggerCommand { get; }

        ISecurityAreaModel MainSecurityArea { get; }

        bool ArmingOrderEnabled { get; set; }

        string ExternalCallPrefix { get; set; }

        IEnumerable<TimeFormatType> TimeDisplayFormatList { get; }

        IEnumerable<DateFormatType> DateDisplayFormatList { get; }

        int TwoTriggerTime { get; set; }

        IEnumerable<string> LanguageList { get; }

        string SelectedLanguage { get; set; }

        ICommand SaveSystemLanguageCommand { get; }

        bool AutomaticConfiguration { get; set; }

        /// <summary>
        /// There are five settable IsSelected flags, one per settings section.
        /// </summary>
        bool RegionAndTimeIsSelected { get; set; }

        bool TwoTriggerIsSelected { get; set; }

        bool ConfigureConnectionIsSelected { get; set; }

        bool BypassIsSelected { get; set; }

        bool ArmingOrderIsSelected { get; set; }
    }
}
