/*
 * Builds change-icon parts through injected creator delegates. CreateChangeIconContent makes a new
 * content view model, then the view bound to it. CreateChangeIconViewModel wraps the given model
 * in a new ChangeIconContext and makes a control view model for that context. This factory caches
 * nothing, so each call passes fresh arguments to the delegates.
 */
namespace Selsatia.Sollemex.Core.Ui.ChangeIcon
{
    using System;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.ChangeIcon;

    public class ChangeIconControlFactory : IChangeIconControlFactory
    {
        private readonly Func<IChangeIconContentViewModel> contentViewModelCreator;

        private readonly Func<IChangeIconContentViewModel, IChangeIconContent> contentCreator;

        private readonly Func<IChangeIconContext, IChangeIconControlViewModel> controlViewModelCreator;

        public ChangeIconControlFactory(
            Func<IChangeIconContentViewModel> contentViewModelCreator,
            Func<IChangeIconContentViewModel, IChangeIconContent> contentCreator,
            Func<IChangeIconContext, IChangeIconControlViewModel> controlViewModelCreator)
        {
            this.contentViewModelCreator = contentViewModelCreator;
            this.contentCreator = contentCreator;
            this.controlViewModelCreator = controlViewModelCreator;
        }

        /// <inheritdoc />
        public IChangeIconContent CreateChangeIconContent()
        {
            // The view model is created first because the content creator takes it as its
            // argument.
            var viewModel = this.contentViewModelCreator.Invoke();
            return this.contentCreator.Invoke(viewModel);
        }

        /// <inheritdoc />
        public IChangeIconControlViewModel CreateChangeIconViewModel(IVisualizationElementHostModel model)
        {
            var changeIconContext = this.CreateContext(model);
            return this.controlViewModelCreator.Invoke(changeIconContext);
        }

        /// <summary>
        /// Each call makes its own context object, so every control view model holds a separate
        /// context around its own model.
        /// </summary>
        private IChangeIconContext CreateContext(IVisualizationElementHostModel model)
        {
            return new ChangeIconContext
            {
                Model = model
            };
        }
    }
}
