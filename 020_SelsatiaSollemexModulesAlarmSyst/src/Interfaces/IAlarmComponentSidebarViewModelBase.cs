/*
 * Defines the contract for alarm component view models shown in a sidebar. Beyond the base alarm
 * component members, it adds the selected zone and a category string, and requires disposal, weak
 * event hosting and asynchronous construction.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;


namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IAlarmComponentSidebarViewModelBase<out TModel, out TChannelModel> : IAlarmComponentViewModelBase<TModel, TChannelModel>, IDisposable, IWeakEventListenerHost, IAsyncConstructor
    {
        IZoneModel SelectedSecurityArea { get; }
        string Category { get; }
    }
}
