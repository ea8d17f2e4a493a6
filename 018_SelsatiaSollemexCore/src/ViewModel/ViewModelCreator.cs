/*
 * Wraps a delegate in the view model creator interface, so that each call to Create just invokes
 * the stored function with the model and returns its result.
 */
using System;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.ViewModel
{
    public class ViewModelCreator<TModel, TViewModel> : IViewModelCreator<TModel, TViewModel>
    {
        readonly Func<TModel, TViewModel> creator;

        public ViewModelCreator(Func<TModel, TViewModel> creator)
        {
            this.creator = creator;
        }

        public TViewModel Create(TModel model)
        {
            return creator.Invoke(model);
        }
    }
}
