/*
 * Abstract base for slot list items, which resolves a slot's localized name and group name
 * asynchronously while setting its sort value at once. The constructor starts LoadLocalizations
 * and keeps the resulting task. GetAwaiter exposes that task, so callers can await the view model
 * itself before reading Name and GroupName. When the host is a component, the localized slot
 * definitions come from the component package; when the host is a sub-device, they come from the
 * package of its parent physical device.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using log4net;

namespace Selsatia.Sollemex.Core.Ui.Components.Slots
{
	public abstract class SlotItemViewModel : ValidatableBindableBase, ISlotItemViewModel
	{
		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SlotListItemViewModel));

		private readonly Task initializeLocalizations;

		protected SlotItemViewModel(ISlotHostModel          slotHostModel,
		                            ISlotModelBase          slotModel,
		                            ILocalizationService    localizationService,
		                            IRepositoryFactory      repositoryFactory)
		{
			SlotHostModel = slotHostModel;
			SlotModel = slotModel;

			using (var repository = repositoryFactory.CreateRepository())
			{
				// The async method runs synchronously only until its first unfinished await, so
				// Name and GroupName may still be null when the constructor returns.
				initializeLocalizations = LoadLocalizations(SlotHostModel, slotModel, localizationService, repository);
			}

			InitSortValue();
		}

		public string Name { get; private set; }

		public string GroupName { get; private set; }

		public string SortableValue { get; private set; }

		public bool IsVisible { get => Get<bool>(); protected set => Set(value); }

		public ISlotHostModel SlotHostModel { get; }

		public ISlotModelBase SlotModel { get; }

		public TaskAwaiter GetAwaiter()
		{
			return initializeLocalizations.GetAwaiter();
		}

		private async Task LoadLocalizations(ISlotHostModel slotHost, ISlotModelBase slot, ILocalizationService localizationService, IRepository repository)
		{
			// ConfigureAwait(false) lets the remainder, which sets GroupName and Name, continue
			// without returning to the calling context.
			var localizedSlotDefinitions = await GetLocalizedSlotsDefinitions(localizationService, slotHost, repository).ConfigureAwait(false);

			if (localizedSlotDefinitions != null)
			{
				// The slot is matched by Id. With no match, localizedSlotModel is null and both
				// the name and the group name fall back to other values.
				var localizedSlotModel = localizedSlotDefinitions.FindSlots(slotDef => slotDef.Id.Equals(slot.Id))?.FirstOrDefault();
				var groupNameCandidate = localizedSlotModel?.GroupName;
				var localizedGroupName = localizedSlotDefinitions.SlotsName;
				// Group name precedence is the matching slot's localized group name, then the
				// definitions' SlotsName, then the slot's own GroupName; each is taken only if it
				// is not blank.
				GroupName = !string.IsNullOrWhiteSpace(groupNameCandidate) ? groupNameCandidate : !string.IsNullOrWhiteSpace(localizedGroupName) ? localizedGroupName : !string.IsNullOrWhiteSpace(slot.GroupName) ? slot.GroupName : localizedSlotDefinitions.SlotsName;

				var localizedName = localizedSlotModel?.Name;
				// Falls back to the slot's unlocalized name when no localized name is found.
				Name = !string.IsNullOrWhiteSpace(localizedName) ? localizedName : SlotModel.Name;
			}
			else
			{
				// Without definitions, Name and GroupName stay null.
				Log.Debug($"Getting localized name failed for type slotHost ({slotHost.GetType()}).");
			}
		}

		private async Task<IPackageSlotsDefinitionsModel> GetLocalizedSlotsDefinitions(ILocalizationService localizationService, ISlotHostModel slotHost, IRepository repository)
		{
			if (slotHost is IComponentModelBase componentModel)
			{
				var componentPackage = await localizationService.GetPackageComponentModelAsync(componentModel);
				return componentPackage?.SlotsDefinitions;
			}
			else if (slotHost is ISubDeviceModel subDeviceModel)
			{
				var physicalDeviceModel = repository.GetParent<IPhysicalDeviceModel>(subDeviceModel);
				if (physicalDeviceModel != null)
				{
					var devicePackage = await localizationService.GetPackageDeviceModelAsync(physicalDeviceModel.PackageId);
					return devicePackage?.CrossDeviceFeatures?.DeviceFeatures?.SlotDefinitions;
				}
			}

			// Any other host type, or a sub-device with no physical device parent, yields null.
			return null;
		}

		private void InitSortValue()
		{
			// Sorts by SortId when it is present, otherwise by the unlocalized slot name, so the
			// sort value does not wait for localization.
			SortableValue = !string.IsNullOrEmpty(SlotModel.SortId) ? SlotModel.SortId : SlotModel.Name;
		}
	}
}
