/*
 * Holds the one change-icon context in use. SetContext replaces it and notifies bindings. A closed
 * project sets it back to null.
 */
namespace Selsatia.Sollemex.Core.Ui.ChangeIcon
{
    using Selsatia.Sollemex.Core.Contracts.ChangeIcon;
    using Selsatia.Sollemex.Universal.Infrastructure;

    using global::Prism.Events;
    using global::Prism.Mvvm;

    internal class ChangeIconContextProvider : BindableBase, IChangeIconContextProvider
    {
        public ChangeIconContextProvider(IEventAggregator eventAggregator)
        {
            eventAggregator.GetEvent<ClosedProjectEvent>()?.Subscribe(_ =>
            {
                // This goes through the plain auto-property, so no property change is raised here,
                // unlike SetContext.
                this.CurrentContext = null;
            });
        }

        /// <inheritdoc />
        public IChangeIconContext CurrentContext { get; private set; }

        /// <inheritdoc />
        public void SetContext(IChangeIconContext context)
        {
            this.CurrentContext = context;
            // CurrentContext is an auto-property that raises nothing itself. This explicit raise
            // is what the icon picker's observer reacts to, even when the same context is set
            // again.
            this.RaisePropertyChanged(nameof(this.CurrentContext));
        }
    }
}
