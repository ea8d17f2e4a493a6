/*
 * Adds a package component or sub-component to a location through the component service, with each
 * attempt using its own repository, and reports the outcome as an IComponentHandlerResult.
 * Components are added directly. Sub-components are first tried without a parent; if the service
 * reports that the parent is missing, a parent chosen by the parent resolver is added and the
 * sub-component is retried under it. Both are then saved in one change. Models of any other type
 * yield an empty result with no error.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    using log4net;
    using System.Collections.Generic;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Logging;
    using Sollemex.Core.Contracts.Buildings;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

    internal class ComponentHandler : IComponentHandler
    {
        private readonly IComponentService componentService;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IParentComponentResolver parentResolver;

        public ComponentHandler(
            IComponentService componentService,
            IRepositoryFactory repositoryFactory,
            IParentComponentResolver parentResolver)
        {
            this.componentService = componentService;
            this.repositoryFactory = repositoryFactory;
            this.parentResolver = parentResolver;
        }

        /// <summary>
        /// Predecessor and successor are passed to the service as position hints. The sub-component
        /// retry replaces predecessor with the new parent's position, so it follows that parent.
        /// </summary>
        public IComponentHandlerResult Add(
            ILocationModel location,
            IPackageModelBase componentModel,
            ISubDeviceModel correspondingSubDevice,
            ISmartIndex? predecessor,
            ISmartIndex? successor)
        {
            // Only a model that passes the IsNulll test takes this branch; any other model
            // continues to the sub-component check below.
            if (componentModel is IPackageComponentModel model && !model.IsNulll())
            {
                using (IRepository repository = repositoryFactory.CreateRepository())
                {
                    ICreateComponentResult result = componentService.TryAddComponent(location, model, correspondingSubDevice, repository, predecessor, successor);

                    // Changes are saved only when the add succeeded, with the created component's
                    // entity name as the change log argument; on failure no SaveChanges call is
                    // made.
                    if (result.AddResult)
                    {
                        repository.SaveChanges("ChangeLogCreateComponent", new LocalizationElement(result.CreatedComponent.EntityName, false));
                    }

                    // HasError is the negation of AddResult, and ItemId stays null when no
                    // component was created.
                    return new ComponentHandlerResult
                    {
                        ItemId = result.CreatedComponent?.Id,
                        HasError = !result.AddResult,
                        Messages = result.Messages
                    };
                }
            }

            if (componentModel is IPackageSubComponentModel subModel &&
                !subModel.IsNulll())
            {
                using (IRepository repository = this.repositoryFactory.CreateRepository())
                {
                    // The first attempt passes no parent component, so the service can report
                    // through ParentMissing that a parent is required.
                    ICreateSubComponentResult? result = this.componentService.TryAddSubComponent(location, subModel, repository, predecessor, successor, null);
                    switch (result.AddResult)
                    {
                        case CreateSubComponentResultEnum.Added:
                            return new ComponentHandlerResult
                            {
                                ItemId = result.CreatedSubComponent?.Id
                            };
                        case CreateSubComponentResultEnum.ParentMissing:
                            if (result != null && result.PossibleParents.Any())
                            {
                                // The resolver picks one parent model from the candidates for this
                                // sub-model, and that parent is added at the requested predecessor
                                // and successor position.
                                IPackageComponentModel? parentModel = this.parentResolver.GetParent(result.PossibleParents, subModel);

                                ICreateComponentResult? parentResult = this.componentService.TryAddComponent(location, parentModel, correspondingSubDevice, repository, predecessor, successor);
                                if (parentResult.AddResult)
                                {
                                    // The retry passes the created parent explicitly and uses its
                                    // position as the predecessor, so the sub-component is
                                    // attached directly under the new parent.
                                    ICreateSubComponentResult? subComponentResult = this.componentService.TryAddSubComponent(location, subModel, repository, parentResult.Position, successor, parentResult.CreatedComponent);
                                    if (CreateSubComponentResultEnum.Added.Equals(subComponentResult?.AddResult))
                                    {
                                        // A single SaveChanges commits parent and sub-component
                                        // together and logs both entity names.
                                        repository.SaveChanges("ChangeLogCreateSubComponentWithParent", new LocalizationElement(subComponentResult?.CreatedSubComponent?.EntityName, false), new LocalizationElement(parentResult.CreatedComponent.EntityName, false));

                                        return new ComponentHandlerResult
                                        {
                                            ItemId = subComponentResult?.CreatedSubComponent?.Id
                                        };
                                    }
                                    Log.Warn($"Component service returned {subComponentResult}. SubComponent {componentModel} not added.");
                                }
                                else
                                {
                                    Log.Warn($"Component service returned {parentResult}. SubComponent {componentModel} not added.");
                                }
                            }
                            else
                            {
                                return new ComponentHandlerResult
                                {
                                    HasError = true,
                                    ErrorSource = Sollemex.Resources.Resources.AddSubComponentErrorIntro,
                                    Messages = new[] { Sollemex.Resources.Resources.AddSubComponentWithoutPossibleComponentErrorMessage }
                                };
                            }
                            // Reached when either the parent add or the retried sub-component add
                            // fails. After the warning above, the caller gets null rather than an
                            // error result, and nothing is saved.
                            return null;
                        case CreateSubComponentResultEnum.Invalid:
                            return new ComponentHandlerResult
                            {
                                HasError = true,
                                ErrorSource = Sollemex.Resources.Resources.AddSubComponentErrorIntro,
                                Messages = result.Messages
                            };
                    }
                }
            }
            // Reached for models of neither kind and for sub-component outcomes the switch does
            // not list; the default result has no error, no messages and no id.
            return new ComponentHandlerResult();
        }

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ComponentHandler));

        /// <summary>
        /// Any property left unset keeps its default, false or null, so an empty instance means no
        /// error and no created item.
        /// </summary>
        private class ComponentHandlerResult : IComponentHandlerResult
        {
            public bool HasError { get; set; }
            public string? ErrorSource { get; set; }
            public IEnumerable<string>? Messages { get; set; }
            public IIdObject? ItemId { get; set; }
        }
    }
}
