/*
 * Checks that a device package archive is authentic and unchanged. A table of contents is read
 * from the archive's OBVOBEX description entry or, when that is absent, from an embedded resource.
 * Its XML signature is checked against a certificate loaded from resources. Only then are the
 * SHA-256 hashes of the archive's XML files under OBVOBEX/ compared with the hashes it lists. Any
 * mismatch is logged and makes Verify return false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package
{
    public class PackageSignatureService : IPackageSignatureService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(PackageSignatureService));
        private static readonly ResourceManager ResourceManager = new ResourceManager(typeof(DevicePackageSignings));
        /// <summary>
        /// Loaded when the type is first used; a failure here surfaces as a type initialization
        /// exception.
        /// </summary>
        private static readonly X509Certificate2 Certificate = new X509Certificate2(DevicePackageSignings.Certificate, DevicePackageSignings.Password);
        private const string TableOfContent = "OBVOBEX/ObvobexDescription.xml";
        private const string XmlNodeEntries = "entries";
        private const string XmlNodeEntry = "entry";
        private const string XmlAttributeName = "Name";
        private const string XmlAttributeHash = "Hash";

        public bool Verify(string packageId, IFileAccess zipFile, bool metaData)
        {
            XDocument tableOfContent = GetTableOfContent(packageId, zipFile, metaData);

            if (tableOfContent == null)
            {
                return false;
            }

            return VerifyFilesWithToc(zipFile, tableOfContent);
        }

        private static bool VerifySignature(XDocument tableOfContent)
        {
            var xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(tableOfContent.ToString());

            var signedXml = new SignedXml(xmlDocument);
            signedXml.LoadXml((XmlElement)xmlDocument.GetElementsByTagName("Signature")[0]);

            // With verifySignatureOnly set to true, the signature is checked against the
            // certificate's public key without validating the certificate itself.
            return signedXml.CheckSignature(Certificate, true);
        }

        private static KeyValuePair<string, string> ComputeHash(SHA256 sha256, IFileAccessItem relevantFile)
        {
            byte[] hash;
            // The stream of a MemoryFile is hashed without being disposed; streams of every other
            // file type are disposed after hashing.
            if (relevantFile is Universal.Helper.MemoryFile)
            {
                hash = sha256.ComputeHash(relevantFile.Open());
            }
            else
            {
                using (var stream = relevantFile.Open())
                {
                    hash = sha256.ComputeHash(stream);
                }
            }

            return new KeyValuePair<string, string>(relevantFile.FileName, ConvertHashToBase64EncodedText(hash));
        }

        /// <summary>
        /// The hash is encoded twice. BitConverter yields uppercase hex with dashes, the dashes are
        /// removed, and that text is Base64-encoded as UTF-8. A 32-byte SHA-256 hash becomes 64 hex
        /// characters and then 88 Base64 characters, which must match the Hash attribute in the
        /// table of contents character for character.
        /// </summary>
        private static string ConvertHashToBase64EncodedText(byte[] hash)
        {
            string hashToHex = System.BitConverter.ToString(hash).Replace("-", string.Empty);
            return System.Convert.ToBase64String(Encoding.UTF8.GetBytes(hashToHex));
        }

        private static XDocument GetTocFallback(string packageId, bool metaData)
        {
            // Resource names replace dots and hyphens with underscores and add a Meta_ prefix for
            // metadata: package id x.y-1 looks up x_y_1, or Meta_x_y_1 when metaData is true. A
            // resource that is missing or not a string yields null.
            string toc = ResourceManager.GetObject((metaData ? "Meta_" : string.Empty) + packageId.Replace(".", "_").Replace("-", "_")) as string;
            return toc == null ? null : XDocument.Parse(toc);
        }

        private XDocument GetTableOfContent(string packageId, IFileAccess zipFile, bool metaData)
        {
            // The entry name must match exactly; SingleOrDefault throws if the archive has more
            // than one matching entry.
            if (zipFile.GetEntries(file => file.Equals(TableOfContent)).SingleOrDefault() is not { } tableOfContent)
            {
                return GetTocFallback(packageId, metaData);
            }

            return XDocument.Load(tableOfContent.Open());
        }

        private bool VerifyFilesWithToc(IFileAccess zipFile, XDocument tableOfContent)
        {
            bool isValidaionOk = VerifySignature(tableOfContent);

            // Hashes are compared only after the signature holds. Both directions are always
            // evaluated, so each kind of mismatch is logged.
            if (isValidaionOk)
            {
                // A table of contents and an archive that both list no XML files give two empty
                // dictionaries, which pass both checks.
                IDictionary<string, string> listedContent = GetContentFromToc(tableOfContent);
                IDictionary<string, string> foundContent = GetContentFromArchive(zipFile);

                // The two checks together require an exact match: every listed file must be
                // present with an equal hash, and no extra XML file may appear under OBVOBEX/.
                if (!listedContent.All(listedEntry => foundContent.Any(foundEntry => foundEntry.Key == listedEntry.Key &&
                    foundEntry.Value == listedEntry.Value)))
                {
                    Log.Error("One or more files from toc are missing or modified in archive.");
                    isValidaionOk = false;
                }

                if (!foundContent.All(foundEntry => listedContent.Any(listedEntry => listedEntry.Key == foundEntry.Key &&
                    listedEntry.Value == foundEntry.Value)))
                {
                    Log.Error("One or more files from archive are missing or modified in toc.");
                    isValidaionOk = false;
                }
            }
            else
            {
                Log.Error("Signature of the toc is invalid.");
            }

            return isValidaionOk;
        }

        private IDictionary<string, string> GetContentFromToc(XDocument tableOfContent)
        {
            IDictionary<string, string> content = new Dictionary<string, string>();

            try
            {
                foreach (var entry in tableOfContent.Root?.Element(XmlNodeEntries)?.Elements(XmlNodeEntry) ??
                    Enumerable.Empty<XElement>())
                {
                    string name = entry.Attribute(XmlAttributeName)?.Value;
                    // Only entries whose name ends with .xml are kept, matching the filter on the
                    // archive side. A missing Hash attribute is stored as null, which never equals
                    // a computed hash.
                    if (name?.EndsWith(".xml") == true)
                    {
                        content.Add(name, entry.Attribute(XmlAttributeHash)?.Value);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Log.Error("Failed to get content from toc (" + ex.Message + ").");
            }

            return content;
        }

        private IDictionary<string, string> GetContentFromArchive(IFileAccess zipFile)
        {
            IDictionary<string, string> content = new Dictionary<string, string>();

            try
            {
                var relevantFiles = zipFile.GetEntries(
                    file => file.StartsWith("OBVOBEX/") && file.EndsWith(".xml") && !file.Equals(TableOfContent));

                using (SHA256 sha256 = SHA256.Create())
                {
                    foreach (var relevantFile in relevantFiles)
                    {
                        content.Add(ComputeHash(sha256, relevantFile));
                    }
                }
            }
            catch (System.Exception ex)
            {
                Log.Error("Evaluation of archive failed (" + ex.Message + ").");
            }

            return content;
        }
    }
}
