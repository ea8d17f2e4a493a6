/*
 * Code-behind for the library search box. It hands the injected view model to the XAML as data
 * context and clears the search text whenever a project is opened. It publishes the box text as a
 * filter change on each edit (not completed) and again when the box is left (completed).
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentsAndConsumer {
    using System.Windows;
    using System.Windows.Controls;
    using Sollemex.Core.Contracts.Device;
    using Sollemex.Universal.Infrastructure;
    using Prism.Events;

    public partial class AssistantComponentAndConsumerLibraryView : UserControl {
        private readonly IEventAggregator eventAggregator;

        public AssistantComponentAndConsumerLibraryView(IAssistantComponentAndConsumerLibraryViewModelAdapter viewModel, IEventAggregator eventAggregator) {
            this.eventAggregator = eventAggregator;
            this.DataContext = viewModel;
            this.InitializeComponent();
            this.eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(this.ResetTextBox);
            this.eventAggregator.GetEvent<DeviceLibraryFilterChangedEvent>().Subscribe(this.FilterChanged);
        }

        /// <summary>
        /// Set just before this view publishes its own completed filter event. Prism's default
        /// subscription runs FilterChanged synchronously on the publishing thread, so that echo
        /// keeps the typed text.
        /// </summary>
        private bool textBoxLeft = false;

        /// <summary>
        /// A completed filter change coming from elsewhere while the flag is false clears the box.
        /// Every incoming event, completed or not, resets the flag.
        /// </summary>
        private void FilterChanged(DeviceLibraryFilterChangedEventArgs args) {
            if (args.Completed && !this.textBoxLeft) {
                this.searchTextBoxAssistantComponentAndConsumer.Text = string.Empty;
            }

            this.textBoxLeft = false;
        }

        private void ResetTextBox(OpenProjectEventArgs e) {
            this.searchTextBoxAssistantComponentAndConsumer.Text = string.Empty;
        }

        private void DeviceSearchTextBoxEventHandler(object sender, RoutedEventArgs e) {
            this.eventAggregator.GetEvent<DeviceLibraryFilterChangedEvent>().Publish(new DeviceLibraryFilterChangedEventArgs(this.searchTextBoxAssistantComponentAndConsumer.Text, false));
        }

        private void DeviceSearchTextBoxLeftEventHandler(object sender, RoutedEventArgs e) {
            this.textBoxLeft = true;
            this.eventAggregator.GetEvent<DeviceLibraryFilterChangedEvent>().Publish(new DeviceLibraryFilterChangedEventArgs(this.searchTextBoxAssistantComponentAndConsumer.Text, true));
        }
    }

}
