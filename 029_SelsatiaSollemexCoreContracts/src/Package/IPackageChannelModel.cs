using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines the package channel model.
    /// </summary>
    public interface IPackageChannelModel: IPackageModelBase, IPackageParameterSetsHostModel, IPackageParameterHostModel
    {
        /// <summary>
        /// Gets the package datapoint models.
        /// </summary>
        /// <value>
        /// The datapoints.
        /// </value>
        IEnumerable<IPackageDataPointModel> DataPoints { get; }

        /// <summary>
        /// Gets the name of the field handler.
        /// </summary>
        /// <value>
        /// The name of the field handler.
        /// </value>
        string FieldHandlerName { get; }

        /// <summary>
        /// Gets the type of the field
        /// </summary>
        /// <value>
        /// The type of the field
        /// </value>
        string FieldType { get; }

        /// <summary>
        /// Gets the OBVOBEX hint.
        /// </summary>
        /// <value>
        /// The OBVOBEX hint.
        /// </value>
        Universal.Types.ObvobexHintEnum? ObvobexHint { get; }

        /// <summary>
        /// Gets the enabled.
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is visible; otherwise, <c>false</c>.
        /// </value>
        bool Visible { get; }

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        int Index { get; }

        /// <summary>
        /// Gets the sort index.
        /// </summary>
        /// <value>
        /// The sort index.
        /// </value>
        string SortIndex { get; }

        /// <summary>
        /// Gets the object identifier.
        /// </summary>
        /// <value>
        /// The object identifier.
        /// </value>
        int ObjectId { get; }

        /// <summary>
        /// Gets the number of datapoint models in collection.
        /// </summary>
        /// <value>
        /// The count.
        /// </value>
        int Count { get; }

        /// <summary>
        /// Gets the default icon.
        /// </summary>
        /// <value>
        /// The default icon.
        /// </value>
        int? DefaultIcon { get; }

        /// <summary>
        /// Gets the package datapoint model at given index.
        /// </summary>
        /// <value>
        /// The package datapoint model.
        /// </value>
        /// <param name="dataPointIndex">Index of the channel.</param>
        /// <returns></returns>
        IPackageDataPointModel this[int dataPointIndex] { get; }


    }
}
