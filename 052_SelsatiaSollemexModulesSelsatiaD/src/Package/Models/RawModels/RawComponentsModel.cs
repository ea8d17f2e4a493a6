using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
    /// <summary>
    /// Components that are available in each device plug in
    /// </summary>
    public class RawComponentsModel
    {
        /// <summary>
        /// Enumeration of available components for the device description
        /// </summary>
        public IEnumerable<RawComponentModel> Components { get; internal set; }

        /// <summary>
        /// Alarm-type of components
        /// </summary>
        public SystemTypeEnum? SystemType { get; internal set; }

        /// <summary>
        /// Item access indexing for IRawComponentModel types
        /// </summary>
        /// <param name="index">Index of component</param>
        /// <returns>Component</returns>
        public RawComponentModel this[int index]
            => Components.ToArray()[index];

        /// <summary>
        /// Business object that represents components as stored in 
        /// XML of plugin description
        /// </summary>
        public class RawComponentModel
        {
            /// <summary>
            /// Urn belonging to the described component
            /// </summary>
            public string Urn { get; internal set; }

            /// <summary>
            /// If component can be used outside a device (e.g. device)
            /// </summary>
            public bool? Standalone { get; internal set; }

            /// <summary>
            /// Category for the described component
            /// </summary>
            public string Category { get; internal set; }

            /// <summary>
            /// Unique handler that is used for rendering the image
            /// </summary>
            public string FieldHandler { get; internal set; }

            /// <summary>
            /// Order SAP article number
            /// </summary>
            public SelsatiaDevice.Interfaces.Package.IRawOrderModel Order { get; internal set; }

            /// <summary>
            /// Sort-Prefix for the described component
            /// </summary>
            public string SortPrefix { get; internal set; }
        }


    }
}
