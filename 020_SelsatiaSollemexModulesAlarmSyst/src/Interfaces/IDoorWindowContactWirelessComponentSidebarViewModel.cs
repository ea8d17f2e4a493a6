namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using System.Windows.Input;
    using Contracts;
    using Contracts.Models;
    using Core.Contracts.Components;

    /// <summary>
    /// Declares all members of a view model which implements the sidebar for alarm component door / window contact
    /// wireless components.
    /// </summary>
    public interface IDoorWindowContactWirelessComponentSidebarViewModel : IAlarmComponentSidebarViewModelBase<IAlarmComponentModel, IDoorWindowContactWirelessChannelModel>
    {
        ICommand SaveStayArmedCommand { get; }

        ICommand SaveContactSettingCommand { get; }

        /// <summary>
        /// UseBoth, UseExternalOnly and UseInternalOnly choose which contacts of a door or window
        /// contact are used.
        /// </summary>
        bool UseBoth { get; set; }

        bool UseExternalOnly { get; set; }

        bool UseInternalOnly { get; set; }
    }
}
