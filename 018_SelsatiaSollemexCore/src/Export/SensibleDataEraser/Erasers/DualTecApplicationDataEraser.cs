/*
 * Replaces the bytes of archive entries whose key resolves to the DualTec artifacts qualified name
 * with FileModelConstants.DefaultNonNullData.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Export.SensibleDataEraser.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
    class DualTecApplicationDataEraser : IEraser
    {
        private readonly IKeyFactory keyFactory;
        public DualTecApplicationDataEraser(IKeyFactory keyFactory) {
            this.keyFactory = keyFactory;
        }

        /// <summary>
        /// Paths the key factory rejects with IndexOutOfRangeException count as not erasable; other
        /// exceptions propagate to the service's catch in Erase.
        /// </summary>
        public bool CanErase(string fullFileName) {
            try {
                var service = this.keyFactory.Create(fullFileName);
                var qualifiedName = service.QualifiedNameEnum;
                return qualifiedName.Equals(QualifiedName.DualTecArtifacts);
            } catch (IndexOutOfRangeException) {
                return false;
            }
        }

        /// <summary>
        /// The cast relies on the service wrapping non-.xml paths as file entries.
        /// </summary>
        public void Execute(IZipArchiveEntry copiedEntry) {
            ((IFileArchiveEntry)copiedEntry).SetContent(FileModelConstants.DefaultNonNullData);
        }
    }
}
