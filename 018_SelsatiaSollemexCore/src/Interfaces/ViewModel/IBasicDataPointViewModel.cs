using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.ValueEditors;

namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    /// <summary>
    ///     Handles the ReadOnly and Editing behavior of the different data points.
    /// </summary>
    public interface IBasicDataPointViewModel : INotifyPropertyChanged
    {
        #region Public Properties

        /// <summary>
        ///     Returns the name of the data point.
        /// </summary>
        string DataPointName { get; }

        /// <summary>
        ///     Value holder which contains the Edit and Read logic for the data point.
        /// </summary>
        IValueEditor ValueHolder { get; }

        /// <summary>
        /// Gets the type of the data point.
        /// </summary>
        /// <value>The type of the data point.</value>
        string DataPointType { get; }

        /// <summary>
        ///     The Value which gets displayed in Read mode.
        /// </summary>
        object ReadOnlyDisplayValue { get; }

        /// <summary>
        ///     The Value which gets displayed in Edit mode.
        /// </summary>
        object EditValue { get; set; }

        /// <summary>
        ///     Contains all information about the data, this class represents.
        /// </summary>
        IDataPointModel Model { get; }

        /// <summary>
        /// Tooltip text for the data point. Save takes an explicit value because the raw value from
        /// ValueHolder may not be enough to save.
        /// </summary>
        string Tooltip { get; }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Saves the new value and switches back to read mode.
        /// </summary>
        /// <param name="value">A value. Might be needed in special cases where the raw value from the valueholder is not sufficent to save.</param>
        void Save(object value);

        #endregion
    }
}
