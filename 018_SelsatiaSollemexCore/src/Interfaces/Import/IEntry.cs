using System.IO;
using Selsatia.Sollemex.Core.Contracts.Projects; // NotNull
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Interfaces.Import
{
    /// <summary>
    /// Basisklasse fuer einen Eintrag (bzw. die einzelnen *.assoc bzw. Ressourcendateien) in einer OBVOBEX
    /// </summary>
    public interface IEntry
    {
        string FileName
        {
            get;
            set;
        }

        /// <summary>
        /// The NotNull members must never return null, so callers do not check for it.
        /// </summary>
        [NotNull]
        string Collection
        {
            get;
        }

        [NotNull]
        string GetEntityId();

        [NotNull]
        string GetParentId();

        [NotNull]
        string GetParentUri();

        /// <summary>
        /// Parent id looked up for the given qualified collection name.
        /// </summary>
        [NotNull]
        string GetParentId(QualifiedName value);

        /// <summary>
        /// Checks whether this entry belongs to the given collection, named either by qualified
        /// name or by string.
        /// </summary>
        bool CollectionMatches(QualifiedName value);

        bool CollectionMatches(string collectionName);

        /// <summary>
        /// Speichert den Eintrag nach Nach Vornahme aller Aenderungen in den Stream dest
        /// </summary>
        void Save(Stream dest);
    }
}
