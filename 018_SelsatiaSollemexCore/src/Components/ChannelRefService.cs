/*
 * Manages the links between a component's channel references and channels. Each reference is a
 * child of a component and carries Enabled and Visible flags. Connecting sets both flags true and
 * adds a channel association, disconnecting drops the association and sets both false, and
 * AddChannelRefOfType only makes a hidden reference visible. Public overloads without a repository
 * open one, call the overload that takes a repository, and save with a change-log key only when
 * that call succeeds; the repository overloads never save. Each change to an association reports
 * both the reference and the channel to the component service.
 */
namespace Selsatia.Sollemex.Core.Components
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
	using Selsatia.Sollemex.Core.Contracts;
	using Selsatia.Sollemex.Core.Contracts.Components;
	using Selsatia.Sollemex.Core.Contracts.Device;
	using Selsatia.Sollemex.Universal.Collections;

	using log4net;
	using Selsatia.Sollemex.Universal.Logging;
	using Selsatia.Sollemex.Universal.Types;

	public class ChannelRefService : IChannelRefService
	{
		/// <summary>
		/// Written to only when AddChannelRefOfType finds no hidden reference of the requested
		/// type.
		/// </summary>
		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ChannelRefService));

		private readonly IRepositoryFactory repositoryFactory;
		private readonly IDcsChannelProvider channelProvider;
		private readonly IDevicesCollectionProvider devicesCollectionProvider;
		private readonly IComponentContentRestrictionService componentContentRestrictionService;
		private readonly IComponentService componentService;

		public ChannelRefService(IRepositoryFactory repositoryFactory, IDcsChannelProvider channelProvider, IDevicesCollectionProvider devicesCollectionProvider, IComponentContentRestrictionService componentContentRestrictionService, IComponentService componentService)
		{
			this.repositoryFactory = repositoryFactory;
			this.channelProvider = channelProvider;
			this.devicesCollectionProvider = devicesCollectionProvider;
			this.componentContentRestrictionService = componentContentRestrictionService;
			this.componentService = componentService;
		}

		public bool CreateReference(IChannelRefModel channelRefModel, IChannelModel channel)
		{
			using (IRepository repo = this.repositoryFactory.CreateRepository())
			{
				if (this.CreateReference(channelRefModel, channel, repo))
				{
					repo.SaveChanges("ChangeLogCreatedReference", new LocalizationElement(channelRefModel.EntityName), new LocalizationElement(channel.EntityName));
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// The reference's current associated channel is dropped before the given channel is looked
		/// up, so that drop happens even when false is returned because the channel Id is not found
		/// in the repository.
		/// </summary>
		public bool CreateReference(IChannelRefModel channelRefModel, IChannelModel channel, IRepository repository)
		{
			this.EnsureNoAssociationsToChannels(channelRefModel, repository);

			if (repository.GetById<IChannelModel>(channel.Id) != null)
			{
				// reactivation
				this.DeActivateChannelRef(true, channelRefModel, repository);

				// The reference was set Enabled and Visible just above; the association is added
				// after that update, in the same repository.
				repository.CreateAssociation(channelRefModel, channel, QualifiedName.ChannelRefAndChannelAssociation);

				this.componentService.ComponentChanged(channelRefModel, repository);
				this.componentService.ComponentChanged(channel, repository);
				return true;
			}

			return false;
		}

		public bool CreateReference(IComponentModelBase componentSubModel, IChannelModel channelModel)
		{
			using (IRepository repo = this.repositoryFactory.CreateRepository())
			{
				bool result = this.CreateReference(componentSubModel, channelModel, repo);

				if (result)
				{
					repo.SaveChanges("ChangeLogConnectedComponentToChannel", new LocalizationElement(componentSubModel.EntityName), new LocalizationElement(channelModel.EntityName));
				}

				return result;
			}
		}

		/// <summary>
		/// Picks the first hidden reference whose ReferenceUrn equals the channel's TypeUrn. For
		/// example, with references A (type X, visible) and B (type X, hidden) and a channel of
		/// type X, B is connected. With no such reference, false is returned and the repository is
		/// not touched.
		/// </summary>
		public bool CreateReference(IComponentModelBase componentSubModel, IChannelModel channelModel, IRepository repository)
		{
			IChannelRefModel channelRef = this.GetPossibleChannelRef(componentSubModel, channelModel.TypeUrn);

			if (channelRef != null && this.CreateReference(channelRef, channelModel, repository))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// With disconnecting false the channel association is kept and only the two flags are
		/// cleared.
		/// </summary>
		public void RemoveReference(IChannelRefModel channelRefModel, IRepository repository, bool disconnecting = true)
		{
			if (disconnecting)
			{
				this.EnsureNoAssociationsToChannels(channelRefModel, repository);
			}

			this.DeActivateChannelRef(false, channelRefModel, repository);
		}

		public bool RemoveReference(IComponentModelBase componentSubModel, IChannelModel channelModel)
		{
			using (IRepository repo = this.repositoryFactory.CreateRepository())
			{
				bool result = this.RemoveReference(componentSubModel, channelModel, repo);

				if (result)
				{
					repo.SaveChanges("ChangeLogDisconnectedComponentToChannel", new LocalizationElement(componentSubModel.EntityName), new LocalizationElement(channelModel.EntityName));
				}

				return result;
			}
		}

		public bool RemoveReference(IComponentModelBase componentSubModel, IChannelModel channelModel, IRepository repository)
		{
			// Only a reference that is enabled on this component and associated with the channel
			// is removed; otherwise false is returned and the calling overload saves nothing.
			IChannelRefModel channelRefModel = this.GetReference(componentSubModel, channelModel);

			if (channelRefModel != null)
			{
				this.RemoveReference(channelRefModel, repository);
				return true;
			}

			return false;
		}

		public IObservableCollection<IChannelRefModel> GetChannelRefs(IComponentModelBase componentModel, IRepository repo = null)
		{
			using (IRepository internalRepo = this.repositoryFactory.CreateRepository(repo))
			{
				return internalRepo.GetChildCollection<IChannelRefModel>(componentModel, QualifiedName.ChannelRefs);
			}
		}

		public IEnumerable<IChannelRefModel> GetActiveReferences(IComponentModelBase componentModel)
		{
			IObservableCollection<IChannelRefModel> channelRefs = this.GetChannelRefs(componentModel);
			// Returns null instead of an empty sequence when the component has no child
			// collection; GetReference checks for that.
			return channelRefs?.Where(cr => cr.Enabled == true);
		}

		public IEnumerable<IChannelRefModel> GetVisibleReferences(IComponentModelBase componentModel)
		{
			return this.GetChannelRefs(componentModel).Where(cr => cr.Visible == true);
		}

		public IEnumerable<IChannelRefModel> GetUnusedReferences(IComponentModelBase componentModel)
		{
			// The complement of GetVisibleReferences: every reference whose Visible is not true.
			return this.GetChannelRefs(componentModel).Where(cr => cr.Visible != true);
		}

		public IChannelModel GetAssociatedChannel(IChannelRefModel channelRefModel, IRepository repo)
		{
			using (IRepository internalRepo = this.repositoryFactory.CreateRepository(repo))
			{
				// Takes the first associated channel; null when there is none.
				return this.GetAssociatedChannels(internalRepo, channelRefModel)?.FirstOrDefault();
			}
		}

		public IEnumerable<IChannelModel> GetAssociatedChannels(IRepository repo, IChannelRefModel channelRef)
		{
			return repo.GetAssociatedEntities<IChannelModel>(channelRef, QualifiedName.ChannelRefAndChannelAssociation);
		}

		public IObservableCollection<IChannelRefModel> GetAssociatedChannelRefs(IChannelModel channelModel)
		{
			using (IRepository repo = this.repositoryFactory.CreateRepository())
			{
				return repo.GetAssociatedEntities<IChannelRefModel>(channelModel, QualifiedName.ChannelRefAndChannelAssociation);
			}
		}

		public IObservableCollection<IChannelModel> GetPossibleChannels(string referenceUrn)
		{
			// Candidate channels come only from the first physical device of system type
			// Dcs; null means there is no such device, while an empty collection
			// means the device has no matching channels.
			IPhysicalDeviceModel dcs = this.devicesCollectionProvider.GetPhysicalDeviceBy(d => d.SystemType.Equals(SystemTypeEnum.Dcs));
			if (dcs != null)
			{
				SelsatiaObservableCollection<IChannelModel> channels = new SelsatiaObservableCollection<IChannelModel>();
				channels.AddRange(this.channelProvider.GetChannels(dcs, new[] { referenceUrn }));
				return channels;
			}

			return null;
		}

		public IObservableCollection<string> GetChannelRefTypes(IComponentModelBase componentSubModel)
		{
			IObservableCollection<IChannelRefModel> channelRefs = this.GetChannelRefs(componentSubModel);
			// Duplicates collapse, so references of types X, X and Y give X and Y; a missing
			// collection gives an empty result.
			return new SelsatiaObservableCollection<string>(channelRefs?.Select(channelRef => channelRef.ReferenceUrn).Distinct() ?? new string[0]);
		}

		public IObservableCollection<IChannelRefModel> GetChannelRefsOfType(IComponentModelBase componentSubModel, string referenceUrn, IRepository repo = null)
		{
			IObservableCollection<IChannelRefModel> channelRefs = this.GetChannelRefs(componentSubModel, repo);
			// Never returns null, because a missing child collection gives an empty collection,
			// and GetPossibleChannelRef relies on that. ReferenceUrn is compared with
			// string.Equals, so the match is ordinal and case-sensitive.
			return new SelsatiaObservableCollection<IChannelRefModel>(channelRefs?.Where(cr => cr.ReferenceUrn.Equals(referenceUrn)) ?? new IChannelRefModel[0]);
		}

		public bool CanAddChannelRefOfType(IComponentModelBase componentSubModel, string referenceUrn)
		{
			// True only when a hidden reference of the type exists, which is what
			// AddChannelRefOfType needs, and the content restriction service also allows it.
			return this.GetChannelRefs(componentSubModel).Any(cr => cr.ReferenceUrn.Equals(referenceUrn) && cr.Visible == false)
				   && this.componentContentRestrictionService.CanAddChannelRef(componentSubModel, referenceUrn).RestrictionOk;
		}

		public void AddChannelRefOfType(IComponentModelBase componentSubModel, string referenceUrn)
		{
			using (IRepository repo = this.repositoryFactory.CreateRepository())
			{
				IChannelRefModel channelRef = this.GetChannelRefsOfType(componentSubModel, referenceUrn).FirstOrDefault(cr => cr.Visible == false);
				if (channelRef != null)
				{
					// Only Visible is set; Enabled stays as it was until CreateReference activates
					// the reference.
					channelRef.Visible = true;

					repo.Update(channelRef);
					this.componentService.ComponentChanged(componentSubModel, repo);
					repo.SaveChanges("ChangeLogActivatedChannelReference", new LocalizationElement(channelRef.EntityName), new LocalizationElement(componentSubModel.EntityName));
				}
				else
				{
					// No exception is thrown and nothing is saved when no hidden reference exists.
					Log.Error($"For {componentSubModel.Id.Id}({componentSubModel.TypeUrn}) was no invisible channel ref of the type {referenceUrn} found.");
				}
			}
		}

		public bool IsReferenced(IComponentModelBase componentSubModel, IChannelModel channelModel)
		{
			return this.GetReference(componentSubModel, channelModel) != null;
		}

		public IChannelRefModel GetReference(IComponentModelBase componentSubModel, IChannelModel channelModel)
		{
			if (componentSubModel != null && channelModel != null)
			{
				// Materialized so the Enabled filter runs once rather than on each Any and Where
				// pass.
				IEnumerable<IChannelRefModel> activeChannelRefs = this.GetActiveReferences(componentSubModel)?.ToList();
				if (activeChannelRefs != null && activeChannelRefs.Any())
				{
					// The channel's refs are found through the association the links are made
					// with; a ref counts only if it is active on this component and its Id is in
					// that set.
					IEnumerable<IChannelRefModel> associatedChannelRefs = this.GetAssociatedChannelRefs(channelModel).ToList();
					if (associatedChannelRefs.Any())
					{
						// Example: active references with Ids 1 and 2 and a channel associated
						// with references 2 and 5 give reference 2.
						return activeChannelRefs.Where(activeRef => associatedChannelRefs.Any(associatedRef => activeRef.Id.Equals(associatedRef.Id))).FirstOrDefault();
					}
				}
			}

			return null;
		}

		public IChannelRefModel GetPossibleChannelRef(IComponentModelBase componentSubModel, string channelModelTypeUrn)
		{
			IObservableCollection<IChannelRefModel> channelRefs = this.GetChannelRefsOfType(componentSubModel, channelModelTypeUrn);
			// A visible reference is treated as in use, so only hidden ones are candidates; null
			// when all references of this type are visible.
			return channelRefs.FirstOrDefault(cr => cr.Visible == false);
		}

		public void DeActivateChannelRef(bool activation, IChannelRefModel channelRef, IRepository repository)
		{
			// Both flags always move together here: true activates, false deactivates. Only Update
			// is called, so the caller's SaveChanges persists the change.
			channelRef.Enabled = activation;
			channelRef.Visible = activation;
			repository.Update(channelRef);
		}

		private void EnsureNoAssociationsToChannels(IChannelRefModel channelRefModel, IRepository repository)
		{
			// Only the first associated channel is found and unlinked.
			IChannelModel channel = this.GetAssociatedChannel(channelRefModel, repository);
			if (channel != null)
			{
				repository.DeleteAssociation<IChannelModel>(channelRefModel, channel, QualifiedName.ChannelRefAndChannelAssociation);

				this.componentService.ComponentChanged(channelRefModel, repository);
				this.componentService.ComponentChanged(channel, repository);
			}
		}
	}
}
