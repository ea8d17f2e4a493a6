using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    using System.ComponentModel;

    /// <summary>
    /// parameter uint
    /// </summary>
    public interface IParameterUIntModel : IParameterModel, INotifyPropertyChanged, IWeakEventListenerHost
    {
        /// <summary>
        /// current value
        /// </summary>
        uint Value { get; set; }

        /// <summary>
        /// subtype of number
        /// </summary>
        uint Resolution { get; }

        /// <summary>
        /// unit to display along with the number
        /// </summary>
        string Unit { get; }

        /// <summary>
        /// minimum value
        /// </summary>
        uint Min { get; }

        /// <summary>
        /// maximum value
        /// </summary>
        uint Max { get; }
    }
}
