using Selsatia.Sollemex.Universal.Converter;
using System;
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Enum for the Error Type
    /// </summary>
    [TypeConverter(typeof(DefaultEnumTypeConverter<SelsatiaDeviceErrorType>))]
    public enum SelsatiaDeviceErrorType
    {
        /// <summary>
        /// The GDS error.
        /// </summary>
        Gds,

        /// <summary>
        /// The GDS-API error.
        /// </summary>
        GdsApi,

        /// <summary>
        /// The xmlrpc error.
        /// </summary>
        XmlRpc,

        /// <summary>
        /// The dual tec components error.
        /// </summary>
        DualTecComponents,
        Configuration,
        Reason
    }
}
