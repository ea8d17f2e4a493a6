/*
 * Chooses which entity to scroll into view for a component and returns it with a way to look up
 * that entity's location. GetTarget tries three sources in turn: the consumer stored for the
 * component through Add, if the persistence guard still returns it as existing; then the entity
 * the slot connection adapter reports for the component and slot; then the location id the
 * location service gives for the component. The stored consumer is shared state between Add and
 * GetTarget.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using System;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
	internal class ScrollIntoViewEntityProvider : IScrollIntoViewEntityProvider
	{
		private readonly ILastConnectedConsumer lastConnectedConsumer;
		private readonly ILocationService locationService;
		private readonly IPersistenceGuard persistenceGuard;
		private readonly ISlotConnectionServiceAdapter slotConnectionServiceAdapter;

		public ScrollIntoViewEntityProvider(ILastConnectedConsumer lastConnectedConsumer, ILocationService locationService, IPersistenceGuard persistenceGuard, ISlotConnectionServiceAdapter slotConnectionServiceAdapter)
		{
			this.lastConnectedConsumer = lastConnectedConsumer;
			this.locationService = locationService;
			this.persistenceGuard = persistenceGuard;
			this.slotConnectionServiceAdapter = slotConnectionServiceAdapter;
		}

		public void Add(IIdObject? component, ISlotConnectableChannel? consumer)
			=> lastConnectedConsumer.AddOrReplace(component, consumer);

		/// <summary>
		/// The first non-null candidate wins. If all three return null, the result still comes
		/// back, with a null TargetId.
		/// </summary>
		public IResult GetTarget(IIdObject component, ISlotModelBase? slot)
			=> CreateResult(GetLastConnected(component)
				?? GetCurrentConnected(component, slot)
				?? GetCurrentRoom(component));

		private IIdObject? GetCurrentRoom(IIdObject component)
			=> locationService.GetLocationId(component, 1);

		/// <summary>
		/// If the adapter field is null, this yields null and the lookup falls through to the
		/// component's location.
		/// </summary>
		private IIdObject? GetCurrentConnected(IIdObject component, ISlotModelBase? slot)
			=> slotConnectionServiceAdapter?.Get(component, slot);

		private IIdObject? GetLastConnected(IIdObject component)
			=> persistenceGuard.GetExisting(lastConnectedConsumer.Get(component));

		/// <summary>
		/// GetLocation captures id and calls the location service only when it is invoked, so each
		/// call queries the service again.
		/// </summary>
		private IResult CreateResult(IIdObject? id)
			=> new Result
			{
				TargetId = id,
				GetLocation = () =>
				{
					return locationService.GetLocationId(id, 1);
				}
			};

		private class Result : IResult
		{
			public Func<IIdObject> GetLocation { get; internal set; }
			public IIdObject TargetId { get; internal set; }
		}
	}
}
