/*
 * Holds the two entities of an import: the entity read from and the entity created. The move
 * service reports the first as deleted and the second as created at the new URL.
 */
using System;
using Selsatia.BaseSystem.Data.Document;

namespace Selsatia.Service.Configuration.Service.Move
{
    public class ImportResult
    {
        public ImportResult(XmlEntity importingEntity, XmlEntity importedEntity)
        {
            // Both entities are required, so readers of the two properties never receive null.
            if (importingEntity == null) throw new ArgumentNullException("importingEntity");
            if (importedEntity == null) throw new ArgumentNullException("importedEntity");

            this.ImportingEntity = importingEntity;
            this.ImportedEntity = importedEntity;
        }

        public XmlEntity ImportingEntity { get; private set; }

        public XmlEntity ImportedEntity { get; private set; }
    }
}
