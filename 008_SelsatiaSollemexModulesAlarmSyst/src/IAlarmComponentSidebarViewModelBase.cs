/*
 * Read-only contract for a sidebar view model over an alarm component model and its channel model.
 * It adds the selected security area and a category string to the base alarm component view model.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    using Core.Contracts;
    using Core.Contracts.Components;
    using Universal.Collections;
    using Universal.Interfaces;

    /// <summary>
    /// Both type parameters are covariant, so a view model over a derived model can be used where a
    /// base-model one is expected.
    /// </summary>
    public interface IAlarmComponentSidebarViewModelBase<out TModel, out TChannelModel>: IAlarmComponentViewModelBase<TModel, TChannelModel>, IWeakEventListenerHost, IAsyncConstructor
        where TModel: class, IAlarmComponentModel
        where TChannelModel: class, IChannelModel
    {
        #region Properties

        IZoneModel SelectedSecurityArea { get; }

        string Category { get; }

        #endregion
    }
}
