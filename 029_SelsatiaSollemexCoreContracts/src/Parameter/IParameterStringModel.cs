using System.ComponentModel;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// a parameter type represented by a string
    /// </summary>
    public interface IParameterStringModel : IParameterModel, INotifyPropertyChanged, IWeakEventListenerHost
    {
        /// <summary>
        /// current parameter value
        /// </summary>
        string Value { get; set; }

        /// <summary>
        /// validity expression
        /// </summary>
        string ValidityExpression { get; }

        /// <summary>
        /// the encoding
        /// </summary>
        EncodingTypeEnum Encoding { get; }

        /// <summary>
        /// length in byte
        /// </summary>
        int ByteLength { get; }
    }
}
