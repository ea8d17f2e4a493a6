using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Universal;
using System;
using System.ComponentModel;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    /// <summary>
    /// This module defines the standard presentation of group addresses. 
    /// The three main variants are supported.
    /// </summary>
    public enum GroupAddressStyleEnum
    {
        /// <summary>
        /// a two level display as in 5/2309
        /// </summary>
        TwoLevel,
        /// <summary>
        /// a three level display as in 5/2/309
        /// </summary>
        ThreeLevel,
        /// <summary>
        /// a free display mode as in 53/309
        /// </summary>
        Free
    }

    
    /// <summary>
    /// Interface for an object holding the relevant properties of a group address.
    /// </summary>
    public interface IGroupAddressInfo
    {
        /// <summary>
        /// Gets or sets the Description to be used
        /// </summary>
        /// <value>
        /// The description
        /// </value>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets the internal value of the GroupAddress
        /// </summary>
        /// <value>
        /// The value
        /// </value>
        UInt16 Value { get; set; }

        /// <summary>
        /// Gets or sets the name of the GroupAddress
        /// </summary>
        /// <value>
        /// The Name
        /// </value>
        string Name { get;  set; }
    }
}
