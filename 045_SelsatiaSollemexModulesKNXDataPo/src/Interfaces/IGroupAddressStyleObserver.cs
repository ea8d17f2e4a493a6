namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Observes a group address style changes
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    public interface IGroupAddressStyleObserver : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the styled value.
        /// </summary>
        /// <value>
        /// The styled value.
        /// </value>
        string StyledValue { get; set; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        ushort Value { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IGroupAddressStyleObserver"/> is template.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is template; otherwise, <c>false</c>.
        /// </value>
        bool IsTemplate { get; set; }

        /// <summary>
        /// Gets or sets the save listener action.
        /// </summary>
        /// <value>
        /// The save listener action.
        /// </value>
        Action<object> SaveListenerAction { get; set; }
    }
}
