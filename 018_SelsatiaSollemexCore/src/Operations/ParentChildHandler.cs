/*
 * Copies the children of a source object onto a destination. For each whitelisted relation name,
 * it reads the source's children in a fresh repository and passes each child to the duplication
 * operation registered for the child's runtime type, which writes through the caller's repository.
 * An empty whitelist does nothing.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Operations;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;
using System.Linq;

namespace Selsatia.Sollemex.Core.Operations
{
    
    public class ParentChildHandler : IParentChildHandler
    {
        private readonly Lazy<IDuplicationOperationFactory> duplicateOperationFactory;

        private readonly IRepositoryFactory reporitoyFactory;

        public ParentChildHandler(Lazy<IDuplicationOperationFactory> duplicateOperationFactory, IRepositoryFactory reporitoyFactory)
        {
            this.duplicateOperationFactory = duplicateOperationFactory;
            this.reporitoyFactory = reporitoyFactory;
        }

        public void Execute(IServiceObject source, IServiceObject destination, IRepository decoratedRepository, params QualifiedName[] whiteList)
        {
            foreach (QualifiedName whiteListedName in whiteList)
            {
                //try to get children
                using (var repository = this.reporitoyFactory.CreateRepository())
                {
                    if (repository.GetChildren<IServiceObject>(source, whiteListedName) is { } children)
                    {
                        // ToList takes a snapshot of the children before any operation runs, so
                        // changes the operations make do not disturb this loop.
                        foreach (IServiceObject child in children.ToList())
                        {
                            //find duplication operation
                            var operation = this.duplicateOperationFactory.Value.GetParentChildDuplicateOperation(child.GetType());
                            // A null operation means the child's type has no duplication rule, and
                            // that child is skipped.
                            operation?.Execute(destination, child, decoratedRepository);
                        }
                    }
                }
            }
        }
    }

}
