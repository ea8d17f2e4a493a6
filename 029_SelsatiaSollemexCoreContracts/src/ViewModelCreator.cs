/*
 * Adapts a delegate to IViewModelCreator, so Create calls the function given at construction on
 * each model.
 */
using System;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Contracts
{
	public class ViewModelCreator<TModel, TViewModel> : IViewModelCreator<TModel, TViewModel>
	{
		private readonly Func<TModel, TViewModel> creator;

		public ViewModelCreator(Func<TModel, TViewModel> creator)
		{
			this.creator = creator;
		}

		public TViewModel Create(TModel model)
		{
			return creator(model);
		}
	}
}
