/*
 * View model for an element whose Subtype is Collection. It passes null and false for the base
 * constructor's other arguments alongside the event aggregator, subscribes to nothing, and adds a
 * subtype check that rejects any model not marked Collection.
 */
using System.ComponentModel;
using System.Globalization;

using Selsatia.Sollemex.ConfigurationServiceClient.Enums;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Models;
using Selsatia.Sollemex.Core.DataBaseProject.ViewModel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

using Sollemex.LegacyModule.Building.Export;
using Sollemex.LegacyModule.Contracts.Building;
using Sollemex.LegacyModule.Contracts.Services;
using Sollemex.LegacyModule.Navigation.Light;

using Microsoft.Practices.Prism.Events;

namespace Sollemex.LegacyModule.Building.ViewModel
{
    public class TypedElementCollection : TypedElementBase
    {
        #region Constructors and destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="TypedElementCollection" /> class.
        /// </summary>
        /// <param name="model">
        ///     Associated model instance.
        /// </param>
        public TypedElementCollection(IDynamicModel model, IEventAggregator eventAggregator)
            : base(model, null, false, null, eventAggregator, true)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Subscribes to event aggregator.
        /// </summary>
        protected override void SubscribeToEventAggregator()
        {
        }

        /// <summary>
        /// Extends the base validation with a subtype check; the base checks run first, so their
        /// failures surface before this one.
        /// </summary>
        protected override void TypeValidator(IDynamicModel newModel)
        {
            base.TypeValidator(newModel);
            var converter = TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum));
            // The model's Subtype member goes through the enum's type converter, so a value it
            // cannot convert throws before the comparison.
            var subType = (TypedElementSubTypeEnum)converter.ConvertFrom(newModel.GetMember("Subtype"));

            // Only Collection passes; a Room or Building model, for example, is rejected here.
            if (subType != TypedElementSubTypeEnum.Collection)
            {
                // The message is formatted with invariant culture from this view model, its
                // current Model and the rejected subtype, not from the new model passed in.
                throw new DynamicViewModelTypeException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        Contracts.Properties.Resources.DynamicViewModelSubTypeExceptionText,
                        this,
                        this.Model,
                        subType));
            }
        }

        #endregion

    }
}
