/*
 * Wraps a dynamic model as a floor element. Construction passes everything to TypedElementBase
 * along with a fixed true flag. Subscription to the event aggregator is left empty. Validation
 * adds a subtype check on top of the base type check.
 */
#region

using System;
using System.Globalization;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Sollemex.LegacyModule.Contracts.Building;
using Sollemex.LegacyModule.Contracts.Properties;
using Selsatia.Sollemex.Modules.Devices;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using Microsoft.Practices.Prism.Events;

#endregion

namespace Sollemex.LegacyModule.Building.ViewModel
{
	public class FloorViewModel : TypedElementBase, IFloorViewModel
	{
		#region Constructors

		public FloorViewModel(IDynamicModel model, Lazy<ILocationCollection> childCollection, bool hasChilds, IActionMessage messageProvider1, IEventAggregator eventAggregator)
			: base(model, childCollection, hasChilds, messageProvider1, eventAggregator, true)
		{
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Left empty, so a floor view model registers no event handlers.
		/// </summary>
		protected override void SubscribeToEventAggregator()
		{
		}

		protected override void TypeValidator(IDynamicModel newModel)
		{
			base.TypeValidator(newModel);

			var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum));
			// The model's Subtype member is converted through the enum's type converter, so both
			// enum values and their string forms are accepted.
			var subTypeEnum = (TypedElementSubTypeEnum) converter.ConvertFrom(newModel.GetMember("Subtype"));

			// Any subtype other than Floor is rejected, and the exception message names this view
			// model, the current Model and the subtype that was found.
			if(subTypeEnum != TypedElementSubTypeEnum.Floor)
				throw new DynamicViewModelTypeException(string.Format(CultureInfo.InvariantCulture, Resources.DynamicViewModelSubTypeExceptionText, this, Model, subTypeEnum));
		}

		#endregion
	}
}
