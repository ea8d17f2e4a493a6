/*
 * Computes content hashes used to compare entities. An XML document is copied, stripped of
 * blacklisted child elements and of empty elements, canonicalized with XML-DSig C14N, and hashed
 * with SHA-256 into Base64; a binary stream is hashed directly. The blacklist joins three sources:
 * paths passed by the caller, names the property blacklist service gives for the document's entity
 * type, and names it marks to ignore for every type. That last list is read once, at construction.
 * One SHA-256 instance, created on first use, serves every hash this object computes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.EntityHashing
{
    internal class EntityHasher : IEntityHasher
    {
        private static readonly Encoding UsingEncoding = Encoding.UTF8;

        private readonly IPropertyBlackListService obvobexSystemDataService;

        private readonly Lazy<HashAlgorithm> hashAlgorithm;

        private readonly TypeConverter entityTypeConverter = TypeDescriptor.GetConverter(typeof(EntityType));

        private readonly string[] commonBlacklistedProperties;

        public EntityHasher(IPropertyBlackListService obvobexSystemData)
        {
            this.obvobexSystemDataService = obvobexSystemData;
            this.hashAlgorithm = new Lazy<HashAlgorithm>(SHA256.Create);
            this.commonBlacklistedProperties = obvobexSystemData.GetPropertiesToIgnore()?.ToArray() ?? new string[0];
        }

        private HashAlgorithm HashAlgorithm => this.hashAlgorithm.Value;

        public string GetDocumentHash(XElement sourceDocument, params string[] pathsToIgnore)
        {
            // The XElement copy constructor clones the tree, so the removals below leave the
            // caller's document untouched.
            var reducedXml = new XElement(sourceDocument);

            RemoveBlacklistedNodes(
                reducedXml,
                specificBlacklist: pathsToIgnore.Concat(GetBlacklistedPropertiesFor(sourceDocument)),
                commonBlacklistedProperties: this.commonBlacklistedProperties);

            DeleteEmptyNodesRecursive(reducedXml);

            return CalculateHash(ToXmlDocument(reducedXml), this.HashAlgorithm);
        }

        public string GetBinaryHash(Stream binaryEntry)
        {
            var hash = this.HashAlgorithm.ComputeHash(binaryEntry);
            return ConvertHashToBase64EncodedText(hash);
        }

        private static void RemoveBlacklistedNodes(XElement reducedXml, System.Collections.Generic.IEnumerable<string> specificBlacklist, string[] commonBlacklistedProperties)
        {
            // Only direct children of the root are matched, by local name, so a blacklisted name
            // nested deeper stays in the hash.
            var nodesToDelete = reducedXml.Elements().Where(element => commonBlacklistedProperties.Concat(specificBlacklist).Contains(element.Name.LocalName));
            nodesToDelete.Remove();
        }

        private static void DeleteEmptyNodesRecursive(XElement source)
        {
            // Children are handled first, from a snapshot array so that removals don't disturb the
            // iteration. A parent whose children were all removed then counts as empty too. For
            // <User><Name/><Group><Id></Id></Group></User>, Name and Id go, then Group, leaving
            // <User />.
            source.Elements().ToArray().ForEach(DeleteEmptyNodesRecursive);

            if (!source.HasElements && !source.HasAttributes)
            {
                if (source.Value == string.Empty || source.IsEmpty)
                {
                    // The root has no parent and is never removed, so an all-empty document still
                    // hashes as a single element.
                    if (source.Parent != null)
                    {
                        source.Remove();
                    }
                }
            }
        }

        private static string ConvertHashToBase64EncodedText(byte[] hash)
        {
            // BitConverter gives uppercase hex pairs joined by dashes. After the dashes are
            // removed, the UTF-8 bytes of that hex text are Base64-encoded, unlike CalculateHash,
            // which Base64-encodes the raw hash bytes.
            var sb = BitConverter.ToString(hash).Replace("-", string.Empty);
            return Convert.ToBase64String(UsingEncoding.GetBytes(sb));
        }

        private static XmlDocument ToXmlDocument(XElement xElement)
        {
            var xmlDocument = new XmlDocument();
            using (var xmlReader = xElement.CreateReader())
            {
                xmlDocument.Load(xmlReader);
            }

            return xmlDocument;
        }

        private static string CalculateHash(XmlDocument document, HashAlgorithm hashAlgorithm)
        {
            // Canonicalization normalizes serialization details such as attribute order and
            // quoting and drops comments, so documents with equal content give equal hashes.
            var xmlDsigC14NTransform = new XmlDsigC14NTransform();
            xmlDsigC14NTransform.LoadInput(document);
            var stream = (Stream)xmlDsigC14NTransform.GetOutput();
            return Convert.ToBase64String(hashAlgorithm.ComputeHash(stream));
        }

        private IEnumerable<string> GetBlacklistedPropertiesFor(XElement sourceDocument)
        {
            IEnumerable<string> propertyNames = new string[0];
            var parseResult = this.entityTypeConverter.ConvertFromString(sourceDocument?.Name?.LocalName);

            if (parseResult is EntityType entityType)
            {
                propertyNames = this.obvobexSystemDataService?.GetSystemData(entityType) ?? new string[0];
            }

            return propertyNames;
        }
    }
}
