namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using System.Windows.Controls;

    using Autofac;

    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

    /// <summary>Provides a type of model to data binding.</summary>
    public class ProcessingViewModel : DialogViewModelBase<string>, IProcessingViewModel
    {
        /// <summary>The container.</summary>
        private readonly IComponentContext container;

        /// <summary>Initializes a new instance of the <see cref="ProcessingViewModel" /> class.</summary>
        /// <param name="container">The container.</param>
        public ProcessingViewModel(IComponentContext container)
        {
            // The container is kept so that derived dialogs can resolve their content view by name
            // later, not at construction.
            this.container = container;
        }

        /// <summary>Gets the header text for this view.</summary>
        public string HeaderText { get; protected set; }

        /// <summary>Gets the text indicating the process.</summary>
        public string ProcessIndicatorText { get; protected set; }

        /// <summary>Gets the view content.</summary>
        /// <returns>A <see cref="UserControl" />.</returns>
        /// <value>The view content.</value>
        public UserControl ViewContent { get; protected set; }

        /// <summary>Resolves the content view and sets it as the view content.</summary>
        /// <param name="viewName">Name of the view.</param>
        protected void GetContentView(string viewName)
        {
            // Resolves a UserControl registered under this name; an unregistered name makes
            // Autofac throw, and each call replaces the previous content.
            this.ViewContent = this.container.ResolveNamed<UserControl>(viewName);
        }
    }
}
