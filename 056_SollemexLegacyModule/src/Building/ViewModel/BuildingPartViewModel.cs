namespace Sollemex.LegacyModule.Building.ViewModel
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
    using Microsoft.Practices.Prism.Events;

    using System;
    using Sollemex.LegacyModule.Contracts.Building;
    using Selsatia.Sollemex.Universal.Types;
    using System.Globalization;
    using System.ComponentModel;
    using Sollemex.LegacyModule.Contracts.Properties;

    /// <summary>
    /// View model for Building Parts
    /// It is class to bind <see cref="IDynamicModel"/> to internal model dynamic data.
    /// <para/>
    /// Changes in the ViewModel are not changed for Service, till Service does not send feedback. 
    /// </summary>
    public class BuildingPartViewModel : TypedElementBase, IBuildingPartViewModel
    {
        /// <summary>
        /// The constructor for BuildingPartViewModel is used for non new model elements.
        /// </summary>
        public BuildingPartViewModel(IDynamicModel model, Lazy<ILocationCollection> childCollection, bool hasChilds, IActionMessage messageProvider1, IEventAggregator eventAggregator)
            : base(model, childCollection, hasChilds, messageProvider1, eventAggregator, true)
        {
        }

        /// <summary>
        /// The Subscription to the New Configuration event, should only done once at the top collection ViewModel.
        /// </summary>
        protected override void SubscribeToEventAggregator()
        {
            //// NOP
        }

        /// <summary>
        /// Type validator
        /// </summary>
        /// <param name="newModel">new Model</param>
        protected override void TypeValidator(IDynamicModel newModel)
        {
            // Call Base Type validator first
            base.TypeValidator(newModel);

            // The Subtype member is read through the enum's type converter, so a string or other
            // convertible value is turned into TypedElementSubTypeEnum; a value the converter
            // cannot handle throws from ConvertFrom rather than reaching the check below.
            TypeConverter enumConverter = TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum));
            TypedElementSubTypeEnum subType = (TypedElementSubTypeEnum)enumConverter.ConvertFrom(newModel.GetMember("Subtype"));

            // Runs after the base validator, so only models that passed the general type check get
            // here; any subtype other than BuildingPart is refused with a
            // DynamicViewModelTypeException.
            if (subType != TypedElementSubTypeEnum.BuildingPart)
            {
                // The message is formatted with the invariant culture and names this view model,
                // its current Model and the rejected subtype.
                string exceptionString = string.Format(CultureInfo.InvariantCulture, Resources.DynamicViewModelSubTypeExceptionText, this, Model, subType);
                throw new DynamicViewModelTypeException(exceptionString);
            }
        }
    }
}
