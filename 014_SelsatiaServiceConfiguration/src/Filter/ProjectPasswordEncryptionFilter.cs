using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Filter;
using Selsatia.BaseSystem.ExtensionMethods;
using Selsatia.Service.Configuration.Xml;

namespace Selsatia.Service.Configuration.Filter
{
    /// <summary>
    /// A filter to hash the password.
    /// </summary>
    public class ProjectPasswordEncryptionFilter : IXmlEntityContentFilter
    {
        /// <summary>
        /// Holds the SHA-256 hash algorithm.
        /// </summary>
        private readonly SHA256Managed sha1Algorithm;
        /// <summary>
        /// Hold the xml element name of the Password element.
        /// </summary>
        private readonly XName fullQualifiedPasswordElementName;

        /// <summary>
        /// Initializes a new instance of the ProjectPasswordEncryptionFilter class.
        /// </summary>
        public ProjectPasswordEncryptionFilter()
        {
            // By default the filter applies to "security" entities on Create and Update only.
            this.Type = new EntityType("security");
            this.TargetOperations = new List<Operation>()
            { 
                Operation.Create, 
                Operation.Update 
            };
            // A single hash instance belongs to each filter, and HashAlgorithm instances must not
            // be used from several threads at once.
            this.sha1Algorithm = new SHA256Managed();
            this.fullQualifiedPasswordElementName = Definitions.ConfigurationXmlNamespace + "Password";
        }

        /// <summary>
        /// Initializes a new instance of the ProjectPasswordEncryptionFilter class.
        /// </summary>
        public ProjectPasswordEncryptionFilter(EntityType type, IEnumerable<Operation> targetOperations)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            this.Type = type;
            this.TargetOperations = targetOperations;

            this.sha1Algorithm = new SHA256Managed();
            this.fullQualifiedPasswordElementName = Definitions.ConfigurationXmlNamespace + "Password";
        }

        /// <summary>
        /// Gets the type info.
        /// </summary>
        public EntityType Type
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the target operations.
        /// </summary>
        public IEnumerable<Operation> TargetOperations
        {
            get;
            private set;
        }

        /// <summary>
        /// Executes the filter.
        /// </summary>
        /// <param name="entity">The entity to filter.</param>
        public void Execute(string entity)
        {
            string hex = string.Empty;
            // Throws NullReferenceException when the root has no Password element in the
            // configuration namespace.
            var password = XDocument.Parse(entity).Root.Element(this.fullQualifiedPasswordElementName).Value;
            // Encoding.ASCII replaces every non-ASCII character with '?' before hashing.
            byte[] result = this.sha1Algorithm.ComputeHash(Encoding.ASCII.GetBytes(password));
            // Produces 64 lowercase hex characters from the 32-byte hash. For example, byte 0x0A
            // becomes "0a".
            result.Foreach(b => hex += string.Format("{0:x2}", b));

            XDocument.Parse(entity).Root.Element(this.fullQualifiedPasswordElementName).SetValue(hex);
        }
    }
}
