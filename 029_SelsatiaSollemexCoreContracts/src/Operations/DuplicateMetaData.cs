using System;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Operations
{
    /// <summary>
    /// Describes what is being duplicated: the entity category together with the model interface
    /// type.
    /// </summary>
    public class DuplicateMetaData
    {
        /// <summary>
        /// Gets or sets the category.
        /// <example>EntityType.DataPoint, EntityType.StatusType</example>
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        public EntityType Category { get; set; }

        /// <summary>
        /// Gets or sets the model type.
        /// <example>typeof(IDataPoint)</example>
        /// </summary>
        /// <value>
        /// The type of the model.
        /// </value>
        public Type Model { get; set; }
    }
}
