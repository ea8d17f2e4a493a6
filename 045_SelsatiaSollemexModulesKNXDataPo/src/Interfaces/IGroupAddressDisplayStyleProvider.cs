namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    using System.ComponentModel;

    using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;

    /// <summary>
    /// Provides the current group address display style
    /// </summary>
    public interface IGroupAddressDisplayStyleProvider : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the group address style.
        /// </summary>
        /// <returns>Returns the group address style.</returns>
        GroupAddressStyleEnum GetGroupAddressStyle();
    }
}
