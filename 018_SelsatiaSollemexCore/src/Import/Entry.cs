/*
 * Represents one imported file, identified by a slash-separated path such as
 * "projects/$p1/devices/$d1.xml", and derives identities from that path. The path is stripped of
 * its extension, split on '/' and read from the end, so position 1 is the entity's own name,
 * position 2 its collection folder and position 3 the parent entity; '$' prefixes are trimmed from
 * entity names. The key is built lazily from the file name by the injected factory and is rebuilt
 * through SetFileName or UpdateKey. Subclasses supply the content.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using IEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Converter;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Import
{
    public abstract class Entry : IEntry
    {
        private const char EntityNameStart = '$';
        private const char FileExtensionSeparator = '.';

        /// <summary>
        /// The key factory is stored before UpdateKey so the lazy key can reach it; no key is
        /// created here, only on the first read of Key.
        /// </summary>
        protected Entry(string fileName, string collection, Lazy<IKeyFactory> keyFactory)
        {
            this.keyFactory = keyFactory;
            FileName = fileName;

            UpdateKey();
            Collection = collection;
        }

        private readonly Lazy<IKeyFactory> keyFactory;
        private Lazy<IKey> key;

        /// <summary>
        /// Shared converter that turns a QualifiedName into the string compared with Collection and
        /// with folder names.
        /// </summary>
        private static readonly System.ComponentModel.TypeConverter QualifiedNameConverter = TypeDescriptor.GetConverter(typeof(QualifiedName));

        public abstract void CopyContentTo(Stream dest);

        public abstract XElement GetDocument();

        public string FileName { get; set; }

        public IKey Key => key.Value;

        public string Collection { get; set; }

        public static string GetCollectionName(string fileName)
        {
            return GetPathPartByPosition(fileName, 2);
        }

        public bool CollectionMatches(string collectionName)
        {
            // Null or empty names never match; otherwise the comparison is ordinal and
            // case-sensitive.
            return !string.IsNullOrEmpty(collectionName) && collectionName.Equals(Collection);
        }

        public bool CollectionMatches(QualifiedName value)
        {
            return CollectionMatches(QualifiedNameConverter.ConvertToString(value));
        }

        public string GetParentId()
        {
            // For "projects/$p1/devices/$d1.xml" the third part from the end is "$p1", returned as
            // "p1"; a shorter path gives null.
            return GetPathPartByPosition(FileName, 3)?.TrimStart(EntityNameStart);
        }

        public string GetParentUri()
        {
            // Goes up two levels, to the parent entity's path: "projects/$p1/devices/$d1.xml"
            // gives "projects/$p1".
            return GetParentPath(GetParentPath(FileName));
        }

        public string GetParentId(QualifiedName collection)
        {
            var collectionName = QualifiedNameConverter.ConvertToString(collection);
            using (var enumerator = GetEntityPath(FileName))
            {
                return GetPathPartByParentName(enumerator, collectionName);
            }
        }

        public string GetParentUri(QualifiedName collection)
        {
            return GetParentPathByParentName(FileName, QualifiedNameConverter.ConvertToString(collection));
        }

        public void SetFileName(string value)
        {
            FileName = value;
            // Setting FileName alone leaves an already evaluated key unchanged; this method also
            // replaces the lazy key.
            UpdateKey();
        }

        public void UpdateKey()
        {
            key = CreateNewKeyLazy();
        }

        public virtual string GetEntityId()
        {
            using (var enumerator = GetEntityPath(FileName))
            {
                var entityName = enumerator.MoveNext() ? enumerator.Current : null;
                // A one-character name, such as a bare "$", gives an empty id rather than null.
                return !string.IsNullOrEmpty(entityName) && entityName.Length > 1 ? entityName.TrimStart(EntityNameStart) : string.Empty;
            }
        }

        protected static string GetPathPartByPosition(string identityPath, int position = 1)
        {
            using (var enumerator = GetEntityPath(identityPath))
            {
                var index1 = 1;
                // The bound is tested before MoveNext, so the enumerator stops on the requested
                // part. For position 2 on "$d1","devices","$p1", two moves leave Current at
                // "devices" and index1 at 3; a one-part path leaves index2 at 1 and yields null.
                while (index1 <= position && enumerator.MoveNext())
                    ++index1;
                var index2 = index1 - 1;
                return index2 == position ? enumerator.Current : null;
            }
        }

        /// <summary>
        /// Reads the reversed path in pairs (entity, folder): for "$c1","channels","$d1","devices"
        /// and "devices", the first pair fails, the recursion takes the next pair and returns "d1".
        /// Folder names are only tested at even positions from the end, and running out gives null.
        /// </summary>
        protected static string GetPathPartByParentName(IEnumerator<string> identityPath, string folderName)
        {
            if (!identityPath.MoveNext()) return null;


            var currentEntityName = identityPath.Current;
            return identityPath.MoveNext() && identityPath.Current == folderName ? currentEntityName?.TrimStart(EntityNameStart) : GetPathPartByParentName(identityPath, folderName);
        }

        private static string GetParentPathByParentName(string path, string parentName)
        {
            var parentPath = GetParentPath(path);
            var currentParentName = GetParentPath(parentPath);
            // Climbs two levels per pass and returns the folder path whose last segment equals
            // parentName. For ".../devices/$d1/channels/$c1.xml" and "devices", the first
            // candidate ends in "channels", the next is ".../devices". Null if no such folder is
            // reached.
            while (parentPath != null && !parentPath.Substring(parentPath.LastIndexOf('/') + 1).Equals(parentName))
            {
                parentPath = currentParentName == null ? null : GetParentPath(currentParentName);
                currentParentName = parentPath == null ? null : GetParentPath(parentPath);
            }
            return parentPath;
        }

        private static string GetParentPath(string path)
        {
            // Null when the path has no '/', which ends the climbs above.
            return !path.Contains('/') ? null : path.Substring(0, path.LastIndexOf('/'));
        }

        private static IEnumerator<string> GetEntityPath(String fileName)
        {
            // The file name must contain '.'; otherwise LastIndexOf returns -1 and Substring
            // throws.
            return fileName.Substring(0, fileName.LastIndexOf(FileExtensionSeparator)).Split('/').Reverse().GetEnumerator();
        }

        private Lazy<IKey> CreateNewKeyLazy()
        {
            // FileName is read when the key is first requested, not when the Lazy is created, and
            // the factory itself is resolved only then.
            return new Lazy<IKey>(() => { return keyFactory.Value.Create(FileName); });
        }
    }
}
