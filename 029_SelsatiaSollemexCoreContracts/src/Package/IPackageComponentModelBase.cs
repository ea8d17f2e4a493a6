using Selsatia.Sollemex.Universal.Interfaces;
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Common component model.
    /// </summary>
    public interface IPackageComponentModelBase : IPackageModelBase, IPackageParameterSetsHostModel, IPackageChannelHostModel, IPackageChannelRefHostModel, IPackageSlotHostModel
    {
        /// <summary>
        /// Gets the type of the system.
        /// </summary>
        /// <value>
        /// The type of the system.
        /// </value>
        SystemTypeEnum SystemType { get; }

        /// <summary>
        /// Gets the component order.
        /// </summary>
        IPackageComponentOrder Order { get; }

        /// <summary>
        /// Gets the default icon.
        /// </summary>
        /// <value>
        /// The default icon.
        /// </value>
        int DefaultIcon { get; }

        /// <summary>
        /// Gets the component category - as flag to set groups e.g. to have same configuation reset.
        /// </summary>
        string Category { get; }

        /// <summary>
        /// Gets the field handler.
        /// </summary>
        /// <value>
        /// The field handler.
        /// </value>
        string FieldHandler { get; }

        /// <summary>
        /// Gets the package component restrictions.
        /// </summary>
        IEnumerable<IPackageRestrictionModel> Restrictions { get; }

        /// <summary>
        /// Gets the estimated time to configure this component.
        /// </summary>
        TimeSpan ConfigurationEstimate { get; }

        /// <summary>
        /// Gets the extension components.
        /// </summary>
        IEnumerable<IPackageSubComponentModel> ExtensionComponents { get; }
        /// <summary>
        /// A sort prefix exposed next to the component's Order and Category values.
        /// </summary>
        string SortPrefix { get; }
    }
}
