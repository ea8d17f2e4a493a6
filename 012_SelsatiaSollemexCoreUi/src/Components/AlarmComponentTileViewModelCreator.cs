/*
 * Adapts a factory delegate supplied by the caller to the IViewModelCreator interface, so each
 * alarm component model becomes a tile view model through that function.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Ui.Components
{
	public class AlarmComponentTileViewModelCreator : IViewModelCreator<IAlarmComponentModel, IAlarmComponentTileViewModel>
	{
		private readonly Func<IAlarmComponentModel, IAlarmComponentTileViewModel> componentTileViewModelCreator;

		public AlarmComponentTileViewModelCreator(Func<IAlarmComponentModel, IAlarmComponentTileViewModel> componentTileViewModelCreator)
		{
			this.componentTileViewModelCreator = componentTileViewModelCreator;
		}

		public IAlarmComponentTileViewModel Create(IAlarmComponentModel model)
		{
			// Passes the model straight through; what happens on a null model is up to the
			// delegate.
			return componentTileViewModelCreator(model);
		}
	}
}
