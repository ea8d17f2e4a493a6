/*
 * Wraps one channel model for display in a channel list. It reports Enabled only when a model is
 * present and enabled, and keeps DisplayName in step with the model's EntityName: the localizer
 * factory sets it first, then a property observer registered on this instance updates it.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
	
	public class AvailableChannelViewModel<TChannelType> : NotifyBindableBase, IAvailableChannelViewModel<TChannelType> where TChannelType : class, IChannelModel
	{
		public AvailableChannelViewModel(TChannelType model, IEntityLocalizerFactory entityLocalizerFactory)
		{
			this.localizerFactory = entityLocalizerFactory;
			this.Model = model;
			this.SetDefaultNames();
			// Later EntityName changes overwrite whatever name the localizer callback set, since
			// both go through SetNameProperties.
			PropertyObserverFactory.CreateStatic<TChannelType>(this.Model, () => this.Model.EntityName, delegate(TChannelType channel)
			{
				this.SetNameProperties(channel.EntityName);
			}, false).Register(this);
		}

		
		public TChannelType Model { get; }

		
		public bool Enabled
		{
			get
			{
				return this.Model != null && this.Model.Enabled;
			}
		}

		
		public string DisplayName
		{
			get { return this.Get<string>("DisplayName"); }
			private set { this.Set<string>(value, "DisplayName"); }
		}

		private void SetNameProperties(string newValue)
		{
			this.DisplayName = newValue;
		}

		private void SetDefaultNames()
		{
			this.localizerFactory.CreateAndCheckOrigin(this.Model, new Action<string>(this.SetNameProperties), this);
		}

		
		private readonly IEntityLocalizerFactory localizerFactory;
	}
}
