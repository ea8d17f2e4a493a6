/*
 * Represents a building element on top of TypedElementBase that accepts a model only when its
 * Subtype member converts to TypedElementSubTypeEnum.Undefined, and that makes no event-aggregator
 * subscriptions.
 */
namespace Sollemex.LegacyModule.Building.ViewModel
{
    #region SystemNamespace

    using System;
    using System.ComponentModel;
    using System.Globalization;

    #endregion SystemNamespace

    #region ProjectNamespace

    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Universal.Types;
    using Sollemex.LegacyModule.Contracts.Building;
    using Sollemex.LegacyModule.Contracts.Properties;
    using Microsoft.Practices.Prism.Events;

    #endregion ProjectNamespace

    public class BuildingViewModel : TypedElementBase, IBuildingViewModel
    {
        public BuildingViewModel(IDynamicModel model, Lazy<ILocationCollection> childCollection, bool hasChilds, IActionMessage messageProvier, IEventAggregator eventAggregator)
            : base(model, childCollection, hasChilds, messageProvier, eventAggregator, true)
        {
        }

        /// <summary>
        /// Subscribes to event aggregator.
        /// </summary>
        protected override void SubscribeToEventAggregator()
        {
            // Do nothing.
        }

        protected override void TypeValidator(IDynamicModel newModel)
        {
            // Base checks run first, so their exceptions take precedence over the subtype check.
            base.TypeValidator(newModel);
            TypeConverter typeConverter = TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum));
            // The Subtype member value is converted through the TypeDescriptor converter for the
            // enum before comparison.
            var uiSubtype = (TypedElementSubTypeEnum)typeConverter.ConvertFrom(newModel.GetMember("Subtype"));
            // Any subtype other than Undefined is rejected with a DynamicViewModelTypeException
            // whose text is formatted from this instance, its model and the subtype.
            if (uiSubtype != TypedElementSubTypeEnum.Undefined)
            {
                throw new DynamicViewModelTypeException(string.Format(CultureInfo.InvariantCulture, Resources.DynamicViewModelSubTypeExceptionText, this, this.Model, uiSubtype));
            }
        }
    }
}
