/*
 * View model for one channel row in a parameter list, which chooses a display name and builds the
 * parameter view models for the channel. The localized package model is wrapped in a Lazy that is
 * shared by the name lookup and the parameter factory, so the localization service is queried at
 * most once for this item. The row counts as visible when any of its parameters is visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Core.Ui.Components.Slots
{
	public class ChannelListItemViewModel : IChannelListItemViewModel
	{
		private readonly ICombinedParameterViewModelFactory parameterViewModelFactory;

		public ChannelListItemViewModel(IChannelModel                     channelModel,
		                                ILocalizationService              localizationService,
		                                ICombinedParameterViewModelFactory parameterViewModelFactory)
		{
			Model = channelModel;
			this.parameterViewModelFactory = parameterViewModelFactory;

			var localizedModel = GetLocalizedModel(localizationService);

			// Reading Value here runs the lookup during construction. The package name is used
			// only if the localized model is a package model with a non-blank name; otherwise the
			// channel's EntityName is used.
			Name = localizedModel.Value is IPackageModelBase packageModelBase && !string.IsNullOrWhiteSpace(packageModelBase.Name) ? packageModelBase.Name : Model.EntityName;

			InitParameters(localizedModel);
		}

		public string GroupName => Resources.Resources.ChannelListItemViewModelGroupNameGeneral;

		public int GroupIndex => 1;

		public string Name { get; }

		public string SortableValue => Name;

		/// <summary>
		/// An item with no parameters is never visible, since Any returns false on an empty
		/// sequence.
		/// </summary>
		public bool IsVisible => ParameterViewModels.Any(parameter => Equals(Visibility.Visible, parameter.Visibility));

		public string DisplayName => Name;

		/// <summary>
		/// A channel row has no slot host or slot, so both properties return null.
		/// </summary>
		public ISlotHostModel SlotHostModel => default(ISlotHostModel);

		public ISlotModelBase SlotModel => default(ISlotModelBase);

		public IParameterHostBaseModel Model { get; }

		public IEnumerable<IParameterViewModel> ParameterViewModels { get; private set; }

		private void InitParameters(Lazy<IPackageParameterHostBaseModel> localizedModel)
		{
			ParameterViewModels = parameterViewModelFactory.Create(Model, localizedModel);
		}

		private Lazy<IPackageParameterHostBaseModel> GetLocalizedModel(ILocalizationService localizationService)
		{
			return new Lazy<IPackageParameterHostBaseModel>(() => localizationService.GetPackageHostParameterModel(Model));
		}
	}
}
