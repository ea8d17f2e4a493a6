/*
 * Decides whether an add-association merge operation may run. It loads the association from the
 * device repository by the operation's id, then picks the qualifier registered for the
 * association's Uaid, or the default one, and lets it decide. The repository is resolved once, at
 * construction, from the execution scope. That scope (a DataMergerScope in this module) must
 * therefore already hold an IDeviceRepository.
 */
using System.Threading.Tasks;
using Autofac.Features.Indexed;
using log4net;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.DataMerge
{
    internal class AddAssociationQualifier : IMergeQualifier
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(AddAssociationQualifier));
        private readonly IIndex<QualifiedName, IAssocQualifier> typedAssocQualifier;
        private readonly IAssocQualifier defaultAssocQualifier;
        private readonly IDeviceRepository deviceRepository;

        public AddAssociationQualifier(
            IIndex<QualifiedName, IAssocQualifier> typedAssocQualifier,
            IAssocQualifier defaultAssocQualifier,
            IExecutionScope scope)
        {
            this.defaultAssocQualifier = defaultAssocQualifier;
            this.typedAssocQualifier = typedAssocQualifier;
            // The cast throws InvalidCastException when the scope is not an IRuntimeScope. A
            // DataMergerScope with no IDeviceRepository registration throws
            // DataMergerScopeException here.
            deviceRepository = ((IRuntimeScope) scope).Resolve<IDeviceRepository>();
        }

        public async Task<bool> CanExecute(IMergeOperation mergeOperation)
        {
            // The association is loaded from the device repository before qualification; one the
            // device project no longer holds is not added.
            var association = await deviceRepository.GetAssociationAsync(mergeOperation.Id).ConfigureAwait(false);
            // The && short-circuits: a missing association yields false and no qualifier is
            // consulted.
            var canExecute = association != null && await GetAssocQualifier(association).ShouldAddAssoc(association).ConfigureAwait(false);
            Log.Debug($"HASHING: Add Assoc '{mergeOperation}': {canExecute}");
            return canExecute;
        }

        /// <summary>
        /// Shared by every instance; it turns the association's Uaid text into the QualifiedName
        /// key used to look up typedAssocQualifier.
        /// </summary>
        private static readonly System.ComponentModel.TypeConverter QualifiedNameConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(QualifiedName));
        private IAssocQualifier GetAssocQualifier(IKeyedAssociationLink associationLink)
        {
            var found = typedAssocQualifier.TryGetValue((QualifiedName) QualifiedNameConverter.ConvertFromString(associationLink.Uaid), out var assocQualifier);
            // An Uaid with no registered qualifier falls back to the default qualifier.
            return found ? assocQualifier : defaultAssocQualifier;
        }
    }
}
