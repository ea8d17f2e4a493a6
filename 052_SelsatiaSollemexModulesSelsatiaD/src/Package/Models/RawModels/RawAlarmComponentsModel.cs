using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;

using TypesNamespace = Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;


namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
    /// <summary>
    /// Business object that represents alarm components as stored in 
    /// XML of plugin description
    /// </summary>
    public class RawAlarmComponentsModel
    {
        /// <summary>
        /// Alarm-type of components
        /// </summary>
        public SystemTypeEnum SystemType { get; internal set; }

        /// <summary>
        /// Collection of available alarm components
        /// </summary>
        public IEnumerable<AlarmComponentEntry> Components { get; internal set; }

        /// <summary>
        /// One alarm component entry as read from the plug-in description. Its optional values are
        /// nullable, so null means the attribute was absent rather than false or empty, and
        /// SettingProperties is null unless filled by the reader.
        /// </summary>
        public class AlarmComponentEntry
        {
            /// <summary>
            /// Urn belonging to the described component
            /// </summary>
            public string Urn { get; internal set; }

            /// <summary>
            /// Unique handler that describes the component
            /// </summary>
            public string DefaultIcon { get; internal set; }

            /// <summary>
            /// Show this component inside the catalog
            /// </summary>
            public bool? ShowInCatalog { get; internal set; }

            /// <summary>
            /// Component unique identifier inside Toolkit
            /// </summary>
            public string ComponentTypeCode { get; internal set; }

            /// <summary>
            /// Name of component
            /// </summary>
            public string Name { get; internal set; }

            /// <summary>
            /// Order SAP article number
            /// </summary>
            public TypesNamespace.IRawOrderModel Order { get; internal set; }

            /// <summary>
            /// Settings Properties
            /// </summary>
            public Dictionary<string, string> SettingProperties { get; internal set; }
        }
    }
}
