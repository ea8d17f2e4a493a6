/*
 * Builds component and sub-component models from device package descriptions. Each Create prefers
 * the localized package model for display names, makes the entity name and logical name unique
 * against the siblings passed in, derives the new id from the parent model, and copies type,
 * system type and icon from the package. Parameters are expanded from the package's parameter list
 * with a running index. For components, slot definitions are built only when the package defines
 * them, and their slot parameters are created before the slots are switched on or off.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Components
{
    public class ComponentModelFactory : IComponentModelFactory
    {
        private readonly IPropertyValidator nameValidator;
        private readonly IGenericParameterModelFactory genericParameterModelFactory;
        private readonly ILocalizationService localizationService;
        private readonly IParameterSetsModelFactory parameterSetsModelFactory;
        private readonly ISlotDefinitionsFactory slotDefinitionsFactory;
        private readonly ISlotParameterFactory slotParameterFactory;


        public ComponentModelFactory(IPropertyValidator nameValidator,
                                     IGenericParameterModelFactory genericParameterModelFactory,
                                     ILocalizationService localizationService,
                                     IParameterSetsModelFactory parameterSetsModelFactory,
                                     ISlotDefinitionsFactory slotDefinitionsFactory,
                                     ISlotParameterFactory slotParameterFactory)
        {
            this.nameValidator = nameValidator;
            this.genericParameterModelFactory = genericParameterModelFactory;
            this.localizationService = localizationService;
            this.parameterSetsModelFactory = parameterSetsModelFactory;
            this.slotDefinitionsFactory = slotDefinitionsFactory;
            this.slotParameterFactory = slotParameterFactory;
        }

        public IComponentModel Create(IPackageComponentModel devicePackageComponentModel, ISubDeviceModel subDeviceModel,
                                      IEnumerable<IComponentModel> existingComponentModels)
        {
            // Materializes the sequence once so it is not enumerated twice by the two name sets; a
            // null sequence throws here.
            var existingComponents = existingComponentModels as IComponentModel[] ?? existingComponentModels.ToArray(); 

            // The localized model may be null; names and parameters then fall back to the raw
            // package model.
            var localizedPackageComponentModel = localizationService.GetPackageComponentModel(devicePackageComponentModel);

            // The new name is checked against a set of the existing entity names, so repeated
            // names among siblings count once.
            var entityName = nameValidator.CreateValidValue(new HashSet<string>(existingComponents.Select(c => c.EntityName)),
                                                            localizedPackageComponentModel?.Name ?? devicePackageComponentModel.Name);

            // The template is formatted with 1, so a template "Valve{0}" yields "Valve1" before it
            // is checked against the existing logical names.
            var logicalName = nameValidator.CreateLogicalName(new HashSet<string>(existingComponents.Select(c => c.LogicalName)),
                                                              string.Format(devicePackageComponentModel.LogicalNameTemplate, 1));

            // The id is derived from the sub-device under the Components qualified name, and parameter
            // sets are built from the package model.
            IComponentModel componentModel = new ComponentModel(IdObject.CreateNewId(subDeviceModel, QualifiedName.Components),
                                                                () => parameterSetsModelFactory.Create(devicePackageComponentModel))
            {
                EntityName = entityName,
                LogicalName = logicalName,
                TypeUrn = devicePackageComponentModel.TypeUrn,
                SystemType = devicePackageComponentModel.SystemType, 
                IconId = devicePackageComponentModel.DefaultIcon.ToString(System.Globalization.CultureInfo.InvariantCulture),
                FieldHandlerName = devicePackageComponentModel.FieldHandler
            };

            // Parameters are added after the initializer, so the parameter sets created in the
            // constructor already exist.
            GetParameters(devicePackageComponentModel, localizedPackageComponentModel, componentModel.Parameters);

            if (devicePackageComponentModel.SlotsDefinitions != null)
            {
                componentModel.SlotDefinitions = slotDefinitionsFactory.CreateSlotDefinitionsModel(devicePackageComponentModel.SlotsDefinitions);
                // Runs only when the package has slot definitions, so a component without them
                // keeps SlotDefinitions null.
                InitializeSlotDefinitions(componentModel);
            }

            return componentModel;
        }

        public ISubComponentModel Create(IPackageSubComponentModel devicePackageSubComponentModel, IComponentModel componentModel,
                                         IEnumerable<ISubComponentModel> existingSubComponentModels)
        {
            // A null sequence of siblings is treated as empty, so the first sub-component's names
            // are checked against nothing.
            var existingSubComponents = new ISubComponentModel[0];

            if (existingSubComponentModels != null)
            {
                existingSubComponents = existingSubComponentModels as ISubComponentModel[] ?? existingSubComponentModels.ToArray();
            }

            // Localization is keyed by the parent component's TypeUrn as well as the sub-component
            // package model.
            var localizedPackageSubComponentModel = localizationService.GetPackageSubComponentModel(componentModel.TypeUrn,
                                                                                                   devicePackageSubComponentModel);

            // Sub-components are created under the GenericSubComponents qualified name, the same one used to find
            // group members.
            SubComponentModel subComponentModel = new SubComponentModel(IdObject.CreateNewId(componentModel,
                                                                                             QualifiedName.GenericSubComponents),
                                                                        () => parameterSetsModelFactory.Create(devicePackageSubComponentModel))
            {
                EntityName = nameValidator.CreateValidValue(new HashSet<string>(existingSubComponents.Select(c => c.EntityName)),
                                                            localizedPackageSubComponentModel?.Name ?? devicePackageSubComponentModel.Name),
                LogicalName = nameValidator.CreateLogicalName(new HashSet<string>(existingSubComponents.Select(c => c.LogicalName)),
                                                              string.Format(devicePackageSubComponentModel.LogicalNameTemplate, 1)),
                TypeUrn = devicePackageSubComponentModel.TypeUrn,
                SystemType = devicePackageSubComponentModel.SystemType,
                IconId = devicePackageSubComponentModel.DefaultIcon.ToString(System.Globalization.CultureInfo.InvariantCulture)
            };

            GetParameters(devicePackageSubComponentModel, localizedPackageSubComponentModel, subComponentModel.Parameters);

            return subComponentModel;
        }

        /// <summary>
        /// Each package parameter is expanded into Count models, at least one: with Count 3 the
        /// loop creates i = 1, 2, 3; with Count 0 or 1 it creates only i = 1.
        /// </summary>
        private void GetParameters(IPackageParameterHostModel devicePackageComponentModel,
                                   IPackageParameterHostModel localizedSubComponentModel,
                                   IGenericParameterModelBaseList parameterList)
        {
            var currentIndex = 0;
            foreach (var devicePackageParameterModel in devicePackageComponentModel.Parameter)
            {
                for (var i = 1; i <= (devicePackageParameterModel.Count > 1 ? devicePackageParameterModel.Count : 1); i++)
                {
                    // The localized host is used when present, otherwise the package host;
                    // parentNumber is always 1 here.
                    var parameterModel = genericParameterModelFactory.CreateParameterModel(localizedSubComponentModel ??
                                                                                           devicePackageComponentModel,
                                                                                           devicePackageParameterModel,
                                                                                           i,
                                                                                           parentNumber: 1,
                                                                                           lastIndex: currentIndex);
                    // The index of each new model becomes lastIndex for the next, chaining indices
                    // across all parameters in list order.
                    currentIndex = parameterModel.Index;
                    parameterList.Add(parameterModel);
                }
            }
        }

        private void InitializeSlotDefinitions(IComponentModel componentModel)
        {
            // Slot parameters are created from the definitions before the Enabled flags below are
            // set.
            slotParameterFactory.CreateSlotParameterFromSlotDefinitions(componentModel);

            var slotDefinitions = componentModel.SlotDefinitions;

            // The factory call above may still leave the definitions null, so the flags are set
            // only when they exist.
            if (slotDefinitions != null)
            {
                // Every plain slot starts enabled and every merged slot starts disabled; ToArray
                // takes a snapshot before ForEach runs.
                slotDefinitions.Slots.ToArray().ForEach(slot => { slot.Enabled = true; });
                slotDefinitions.MergedSlots.ToArray().ForEach(mergedSlot => { mergedSlot.Enabled = false; });
            }
        }
    }
}
