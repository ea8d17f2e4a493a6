/*
 * Copies newly found function models of one channel type from user data into the project
 * repository, along with their association links and datapoint views. Execute loads functions,
 * associations and datapoint views from the user-data repository and builds the two retrievers
 * from the injected factories. For each qualifying function it creates a copy whose URI carries
 * the current project id and a fresh GUID. Each association of the original is rewritten to point
 * at the copy, created, and then handed to the remover. Each datapoint view is copied with the
 * original function id in its URI swapped for the copy's.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects.Merge;
using System;

namespace Selsatia.Sollemex.Modules.Visualization.Operations.Merger.Function
{
    internal class FunctionMerger : IVisualizationMasterProjectUserDataMerger
    {
        private readonly IFunctionRetriever functionRetriever;
        private readonly IIdPatcher idpatcher;
        private readonly IModelDuplicator modelDuplicator;
        private readonly Func<IEnumerable<IAssociationLink>, IAssociationRetriever> createAssociationRetriever;
        private readonly IAssociationLinkPatcher associationLinkPatcher;
        private readonly Func<IEnumerable<IDatapointviewModel>, IDatapointViewRetriever> createDatapointViewRetriever;
        private readonly IExistingFunctionsRemover existingFunctionsRemover;

        /// <summary>
        /// Dependencies are stored as given; only the two retriever factories are invoked through
        /// ?., while the other five are dereferenced directly whenever they are reached.
        /// </summary>
        public FunctionMerger(IFunctionRetriever functionRetriever, IIdPatcher idpatcher, IModelDuplicator modelDuplicator, Func<IEnumerable<IAssociationLink>, IAssociationRetriever> createAssociationRetriever, IAssociationLinkPatcher associationLinkPatcher, Func<IEnumerable<IDatapointviewModel>, IDatapointViewRetriever> createDatapointViewRetriever, IExistingFunctionsRemover existingFunctionsRemover)
        {
            this.functionRetriever = functionRetriever;
            this.idpatcher = idpatcher;
            this.modelDuplicator = modelDuplicator;
            this.createAssociationRetriever = createAssociationRetriever;
            this.associationLinkPatcher = associationLinkPatcher;
            this.createDatapointViewRetriever = createDatapointViewRetriever;
            this.existingFunctionsRemover = existingFunctionsRemover;
        }

        public async Task Execute(IRepository repository, IUserDataRepository userDataRepository, IPhysicalDeviceModel physicalDeviceModel)
        {
            // Only functions absent from the retriever's repository cache whose ChannelTypeUrn
            // equals the literal pass; GetNewFunctions is an iterator, so these checks run lazily
            // as the loop below advances, not at this call.
            var newFunctions = functionRetriever.GetNewFunctions(await userDataRepository.GetEntities<IFunctionModel>().ConfigureAwait(false), fm => fm?.ChannelTypeUrn == $"de.selsatia.schema.channels.Sonos.Audio");
            // With a null factory, ?.Invoke does not evaluate its argument, so the associations
            // are not awaited and the retriever stays null; the inner loops then iterate an empty
            // array instead.
            var associationRetriever = createAssociationRetriever?.Invoke(await userDataRepository.GetAssociations().ConfigureAwait(false));
            IDatapointViewRetriever datapointViewRetriever = createDatapointViewRetriever?.Invoke(await userDataRepository.GetEntities<IDatapointviewModel>().ConfigureAwait(false));
            foreach (var newFunction in newFunctions)
            {
                // The copy's id is needed below to rewrite the original's associations and
                // datapoint views.
                IFunctionModel newFunctionCopy = CreateFunctionCopy(repository, newFunction);
                foreach (var oldAssociation in associationRetriever?.GetAssociations(newFunction) ?? new IAssociationLink[]{})
                {
                    // The link is patched from the original function's entity id to the copy's;
                    // either id is null if its model has no Id.
                    IAssociationLink newAssociation = associationLinkPatcher.Execute(oldAssociation, newFunction.Id?.Id, newFunctionCopy?.Id?.Id);
                    repository.CreateAssociation(newAssociation);
                    // The remover receives the old association only after the rewritten one has
                    // been created.
                    existingFunctionsRemover.Remove(oldAssociation, repository);
                }

                var datapointViews = datapointViewRetriever?.GetNewDatapointViews(newFunction) ?? new IDatapointviewModel[] { };
                foreach (var datapointView in datapointViews)
                {
                    CreatePatchedCopyOfDatapointView(repository, datapointView, newFunction.Id?.Id, newFunctionCopy?.Id?.Id);
                }
            }
        }

        /// <summary>
        /// The project id is patched first and the entity id is then replaced by a new GUID, so the
        /// copy sits in the current project and never reuses the original's id. With a null
        /// repository the copy is returned but not stored.
        /// </summary>
        private IFunctionModel CreateFunctionCopy(IRepository repository, IFunctionModel newFunction)
        {
            var newFunctionId = idpatcher.PatchProjectId(newFunction.Id);
            newFunctionId = idpatcher.GenerateNewId(newFunctionId);

            IFunctionModel newFunctionCopy = modelDuplicator.Execute<IFunctionModel>(newFunction, newFunctionId);

            repository?.Create(newFunctionCopy);

            return newFunctionCopy;
        }

        /// <summary>
        /// Uses the same two id steps as a function copy, plus a third that swaps the original
        /// function id for the copy's anywhere in the view's URI; e.g. a URI holding function id F
        /// ends up holding the copy's id G, tying the view to the new function.
        /// </summary>
        private IDatapointviewModel CreatePatchedCopyOfDatapointView(IRepository repository, IDatapointviewModel newDatapointview, string oldParent, string newParentId)
        {
            var newDatapointViewId = idpatcher.PatchProjectId(newDatapointview.Id);
            newDatapointViewId = idpatcher.GenerateNewId(newDatapointViewId);
            // A null oldParent makes String.Replace throw ArgumentNullException.
            newDatapointViewId = idpatcher.ReplaceId(newDatapointViewId, oldParent, newParentId);

            IDatapointviewModel newDatapointViewCopy = modelDuplicator.Execute<IDatapointviewModel>(newDatapointview, newDatapointViewId);

            repository?.Create(newDatapointViewCopy);

            return newDatapointViewCopy;
        }
    }
}
