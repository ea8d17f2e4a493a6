/*
 * Pastes serialized copies of service objects under a target. It checks the restriction services
 * first, then duplicates each source with an operation chosen by the source's kind and runtime
 * type. The operations work on one repository that records newly created items. Before saving,
 * these new items get placeholder logical names, and the save is written with a history entry
 * carrying the duplication count. Refusals, missing operations and exceptions become failure
 * results, and any other run returns a result built from the count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.CopyPaste;
using Selsatia.Sollemex.Core.Contracts.DragDrop;
using Selsatia.Sollemex.Core.Contracts.Operations;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Ui.Interfaces.CopyPaste;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Core.Ui.Buildings.CopyPaste
{
    public class CopyAndPasteService : ICopyAndPasteService
    {
        #region fields
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(CopyAndPasteService));
        private readonly IDuplicationOperationFactory operationFactory;
        private readonly IRepositoryFactory repositoryFactory;
        /// <summary>
        /// A factory is resolved for each paste, so the duplication count kept in the result
        /// factory starts at zero for every call.
        /// </summary>
        private readonly Func<ICopyPasteResultFactory> copyPasteResultFactory;
        private readonly IConstraintsService constraintsService;
        private readonly IPropertyValidator namePropertyValidator;
        /// <summary>
        /// Wraps a repository so the items created through it can be listed afterwards via
        /// NewItems.
        /// </summary>
        private readonly Func<IRepository, IRepositoryWithNewItems> createRepositoryWithCurrentCreatedItemsDecorator;
        #endregion

        #region constructor
        public CopyAndPasteService(IDuplicationOperationFactory duplicationOperationFactory,
                                   IRepositoryFactory repositoryFactory,
                                   Func<ICopyPasteResultFactory> resultFactory,
                                   IConstraintsService constraintsService,
                                   IPropertyValidator namePropertyValidator,
                                   Func<IRepository, IRepositoryWithNewItems> createRepositoryWithCurrentCreatedItems)
        {
            copyPasteResultFactory = resultFactory;
            this.constraintsService = constraintsService;
            this.namePropertyValidator = namePropertyValidator;
            this.repositoryFactory = repositoryFactory;
            operationFactory = duplicationOperationFactory;
            createRepositoryWithCurrentCreatedItemsDecorator = createRepositoryWithCurrentCreatedItems;
        }
        #endregion

        #region methods
        #endregion

        #region overridden
        public ICopyPasteResult Execute(IList<ISerializedServiceObject> sources, IServiceObject target, ISmartIndex predecessor)
        {
            var resultFactory = copyPasteResultFactory();
            // The constraints are checked before any repository is opened, so a refused paste
            // changes nothing. An exception thrown here is outside the try block and reaches the
            // caller.
            var checkConstraints = constraintsService.Evaluate(sources, target);
            if (!checkConstraints.RestrictionOk)
            {
                return resultFactory.CreateFailure(checkConstraints);
            }
            try
            {
                // Every duplication runs against this one decorated repository, and nothing is
                // saved until the loop finishes, so an early return leaves the copies unsaved.
                using (IRepositoryWithNewItems repo = createRepositoryWithCurrentCreatedItemsDecorator(repositoryFactory.CreateRepository()))
                {
                    foreach (ISerializedServiceObject sourceObject in sources)
                    {
                        var serviceObject = repo.GetById<IServiceObject>(sourceObject.Id);
                        // A source that was deleted after copying is skipped with a warning, and
                        // the rest are still pasted.
                        if (serviceObject == null)
                        {
                            Log.Warn($"service object for {sourceObject} not found. Maybe it was deleted.");
                            continue;
                        }
                        if (sourceObject is ISerializedAssociationObject)
                        {
                            // The operation is chosen by the runtime type of the loaded object, so
                            // every pasted type needs a registered association or parent-child
                            // operation.
                            var duplicateOperation = operationFactory.GetAssociationDuplicateOperation(serviceObject.GetType());
                            if (duplicateOperation == null)
                            {
                                Log.Warn($"no association duplication operation found - unable to paste {serviceObject}");
                                return resultFactory.CreateFailure(new NotImplementedException());
                            }
                            var operationResult = duplicateOperation.Execute(target, serviceObject, repo, predecessor);
                            // The returned last index becomes the predecessor of the next source,
                            // which places pasted items one after another in source order.
                            predecessor = operationResult.NewLastItemIndex;
                            operationResult.DuplicatedItemsInTarget.Foreach(resultFactory.Duplicated);
                        }
                        else if (sourceObject is ISerializedEntity)
                        {
                            // Sources that are neither associations nor entities match no branch
                            // and are silently skipped.
                            var duplicateOperation = operationFactory.GetParentChildDuplicateOperation(serviceObject.GetType());
                            if (duplicateOperation == null)
                            {
                                Log.Warn($"no parent child duplication operation found - unable to paste {serviceObject}");
                                return resultFactory.CreateFailure(new NotImplementedException());
                            }
                            var operationResult = duplicateOperation.Execute(target, serviceObject, repo, predecessor);
                            predecessor = operationResult.NewLastItemIndex;
                            operationResult.DuplicatedItemsInTarget.Foreach(resultFactory.Duplicated);
                        }
                    }
                    // The history element is created after the loop so it records the final
                    // duplication count.
                    var history = resultFactory.CreateHistoryElement();
                    foreach (var newItem in repo.NewItems.OfType<IGdsObject>())
                    {
                        // Only new locations, components, alarm components and channel views get a
                        // logical-name placeholder, and this happens before the save so the
                        // placeholder is stored with them.
                        if (newItem is ILocationModel || newItem is IComponentModel || newItem is IAlarmComponentModel || newItem is IChannelviewModel)
                        {
                            namePropertyValidator.SetCopyPasteLogicalNamePlaceholder(newItem);
                        }
                    }
                    repo.SaveChanges(history?.HistoryKey, history?.LocalizationElements);
                    // After saving, the child collections of every new component and channel view
                    // are loaded recursively. ToArray takes a snapshot of the new items before
                    // this loading starts.
                    repo.NewItems.OfType<IComponentModel>().Concat<IServiceObject>(repo.NewItems.OfType<IChannelviewModel>()).ToArray().ForEach(serviceObject => repo.GetChildCollectionsRecursive(serviceObject.Id));
                }
            }
            catch (System.Exception e)
            {
                // Any exception inside the block, including one from saving, is logged and turned
                // into a failure result. The using block has already disposed the repository at
                // this point.
                Log.Error($"Exception while trying to paste elements to target {target}. Exception was: {e.Message}");
                var result = resultFactory.CreateFailure(e);
                return result;
            }

            // A successful paste reaches this line as well, so the warning is written after each
            // paste that did not return early.
            Log.Warn("Default CopyPasteResult reached. Possibly no items could be pasted.\n Items tried to be pasted: "
                     + string.Concat(sources.Select(source => $"{source?.SourceType}\n")) + "."
                     + "\n Target to paste in: " + target?.Id?.Id + ".");
            // The result counts the duplicated items and has HasError set only when that count is
            // zero. For example, three duplicated items give a count of 3 and no error.
            return resultFactory.CreateResult();
        }
        #endregion
    }
}
