/*
 * Qualifier that refuses a merge operation only when its key's qualified name is
 * QualifiedName.Unknown.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.DataMerge
{
    using System.Threading.Tasks;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Universal.Types;

    internal class DeleteEntityQualifier : IMergeQualifier
    {
        private readonly IRepository repository;

        public DeleteEntityQualifier(IExecutionScope scope)
        {
            this.repository = ((IRuntimeScope)scope).Resolve<IRepository>();
        }

        public Task<bool> CanExecute(IMergeOperation mergeOperation)
        {
            var canExecute = true;

            // Any other qualified name is allowed, whatever the entity or its presence in the
            // repository.
            if (mergeOperation.Id.QualifiedNameEnum == QualifiedName.Unknown)
            {
                canExecute = false;
            }

            return Task.FromResult(canExecute);
        }
    }
}
