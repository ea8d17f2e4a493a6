/*
 * A domain object for an application entity: it extends the shared entity base with an application
 * type and a logical name, and its addressing scheme is fixed to the undefined prefix in the
 * application group. ApplicationParser creates it from a syndication item and reads or writes its
 * type from XML.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using System.Collections.Generic;
using System.Text;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.CoreObjects
{
    public class ApplicationModel : EntityModelBase, IApplicationModel
    {
        public ApplicationModel(IIdObject idObject)
            : base(idObject)
        {
            // Starts as an empty array so callers can enumerate it without a null check.
            ForeignUrnAssociationCollection = new QualifiedName[0];
        }

        public ApplicationType Type { get; set; }

        public string LogicalName { get; set; }

        public string AddressingSchemePrefix => EntityAddressingSchemeConstants.UndefinedPrefix;

        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup => AddressingSchemePreSeparatorGroup.Application;

        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection { get; private set; }

        public void SetForeignUrn(string urn)
        {
        }

        /// <summary>
        /// Appends the application type line after the base text, so the result ends with a line
        /// break.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(base.ToString());
            builder.AppendLine($"application type {Type.ToString()}");
            return builder.ToString();
        }
    }
}
