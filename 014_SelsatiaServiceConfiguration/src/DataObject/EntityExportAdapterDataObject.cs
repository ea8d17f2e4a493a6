using System;
using System.IO;
using Selsatia.Service.Configuration.EntityContainer;
using Selsatia.Service.Configuration.Handler.Export;
using Selsatia.Service.Configuration.Service.Export;

namespace Selsatia.Service.Configuration.DataObject
{
    /// <inheritdoc />
    /// <summary>
    /// The EntityExportAdapterDataObject calls EntityExportService for serializing to a DataObject
    /// </summary>
    public class EntityExportAdapterDataObject : DataObject
    {
        /// <summary>
        /// Exporter parameter
        /// </summary>
        private readonly EntityExportParameter parameter;

        /// <summary>
        /// Archive Container that would be written
        /// </summary>
        private readonly IEntityContainer entityContainer;

        /// <summary>
        /// Export service instance to write entities into the entity container 
        /// </summary>
        private readonly IEntityExportService exporter;

        /// <inheritdoc />
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="contentType">Content Type of the data object</param>
        /// <param name="parameter">Parameter for Exporter</param>
        /// <param name="entityContainer">Container that will be written</param>
        /// <param name="exporter">Exporter that will be used for entity collecting</param>
        public EntityExportAdapterDataObject(string contentType, EntityExportParameter parameter, IEntityContainer entityContainer, IEntityExportService exporter) : base(contentType)
        {
            this.parameter = parameter;
            this.entityContainer = entityContainer;
            this.exporter = exporter;
        }

        /// <inheritdoc />
        public override void Serialize(Stream outputStream)
        {
            try
            {
                // The container writes straight into the output stream, and the exporter fills it
                // with entities.
                entityContainer.Open(outputStream);
                exporter.Export(parameter, entityContainer);
            }
            finally
            {
                // Runs even if Open or Export throws, so Close must cope with a container that is
                // only partly opened or partly written.
                entityContainer.Close();
            }
        }

        /// <inheritdoc />
        public override void Deserialize(Stream inStream)
        {
            // Export-only: reading back is not supported.
            throw new NotSupportedException();
        }
    }
}
