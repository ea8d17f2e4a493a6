/*
 * Hashes an XmlDocument by canonicalizing it with XML C14N and digesting the result with SHA-256.
 * Documents that differ only in attribute order or in formatting inside tags get the same base64
 * string.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Windows;
using System.Xml;

namespace Selsatia.Sollemex.Universal.Extensions
{
    public static class XmlDocumentExtensions
    {
        public static string ComputeHash(this XmlDocument doc)
        {
            var icT = new XmlDsigC14NTransform();
            icT.LoadInput(doc);

            var hashAlgorithm = SHA256.Create();
            var digestedOuput = icT.GetDigestedOutput(hashAlgorithm);
            // A 32-byte SHA-256 digest always encodes to 44 base64 characters.
            var base64HashString = Convert.ToBase64String(digestedOuput);
            return base64HashString;
        }
    }
}
