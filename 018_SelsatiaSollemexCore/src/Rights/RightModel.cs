/*
 * Holds a right entity with three permission flags and a logical name on top of the shared entity
 * base. The addressing prefix and pre-separator group are fixed undefined and not-set values. The
 * foreign URN collection starts empty, and SetForeignUrn ignores its input, so that collection
 * stays empty.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Rights;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Rights
{
    /// <summary>
    /// Implements an <see cref="IRightModel"/>.
    /// </summary>
    public class RightModel : EntityModelBase, IRightModel
    {
        public RightModel(IIdObject idObject)
            : base(idObject)
        {
            // Starting with an empty array means callers can enumerate the collection without a
            // null check.
            this.ForeignUrnAssociationCollection = new QualifiedName[0];
        }

        /// <inheritdoc cref="IRightModel.Read"/>
        public bool Read { get; set; }

        /// <inheritdoc cref="IRightModel.Write"/>
        public bool Write { get; set; }

        /// <inheritdoc cref="IRightModel.Configure"/>
        public bool Configure { get; set; }

        /// <inheritdoc cref="IGdsObject.LogicalName"/>
        public string LogicalName { get; set; }

        /// <inheritdoc cref="IFullyAddressableEntity.AddressingSchemePrefix"/>
        public string AddressingSchemePrefix => EntityAddressingSchemeConstants.UndefinedPrefix;

        /// <inheritdoc cref="IFullyAddressableEntity.AddressingSchemePreSeparatorGroup"/>
        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup => AddressingSchemePreSeparatorGroup.NotSet;

        /// <inheritdoc cref="IGdsObject.ForeignUrnAssociationCollection" />
        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection { get; private set; }

        /// <inheritdoc cref="IGdsObject.SetForeignUrn" />
        public void SetForeignUrn(string urn)
        {
            // No references available
        }
    }
}
