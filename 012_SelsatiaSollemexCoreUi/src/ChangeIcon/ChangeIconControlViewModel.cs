/*
 * Drives the change-icon popup for one context. OpenPopup creates the popup content on first use,
 * makes this context current in the shared provider so the content view model switches to its
 * model, and then opens the popup. ChangeIconClosePopupEvent only sets the open flag back to
 * false; the content and context stay in place for the next open.
 */
namespace Selsatia.Sollemex.Core.Ui.ChangeIcon
{
    using Selsatia.Sollemex.Core.Contracts.ChangeIcon;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Mvvm;

    using global::Prism.Events;

    public class ChangeIconControlViewModel : NotifyBindableBase, IChangeIconControlViewModel
    {
        private readonly IChangeIconContext context;

        private readonly IChangeIconContextProvider contextProvider;

        private readonly IChangeIconControlFactory changeIconControlFactory;

        public ChangeIconControlViewModel(
            IChangeIconContext context,
            IChangeIconContextProvider contextProvider,
            IChangeIconControlFactory changeIconControlFactory,
            IEventAggregator eventAggregator)
        {
            this.context = context;
            this.contextProvider = contextProvider;
            this.changeIconControlFactory = changeIconControlFactory;

            // Subscribes to the application-wide close event, so every instance closes its popup
            // whenever any save publishes it.
            eventAggregator.GetEvent<ChangeIconClosePopupEvent>().Subscribe(_ => this.ClosePopup());
        }

        /// <inheritdoc />
        public IChangeIconContent ChangeIconContent
        {
            get
            {
                return this.Get<IChangeIconContent>("ChangeIconContent");
            }

            private set
            {
                this.Set(value, "ChangeIconContent");
            }
        }

        /// <inheritdoc />
        public bool IsChangeIconPopUpOpen
        {
            get
            {
                return this.Get<bool>("IsChangeIconPopUpOpen");
            }

            set
            {
                this.Set(value, "IsChangeIconPopUpOpen");
            }
        }

        /// <inheritdoc />
        public void OpenPopup()
        {
            // Content is created once per instance and reused on later opens.
            if (this.ChangeIconContent == null)
            {
                this.ChangeIconContent = this.changeIconControlFactory.CreateChangeIconContent();
            }

            // The content exists before the context is set, so the content view model's observer
            // on CurrentContext can react to this context.
            this.contextProvider.SetContext(this.context);

            this.IsChangeIconPopUpOpen = true;
        }

        private void ClosePopup()
        {
            this.IsChangeIconPopUpOpen = false;
        }
    }
}
