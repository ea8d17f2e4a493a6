namespace Sollemex.LogicModule.Editor.Views
{
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Interfaces.Core;
    using Sollemex.LogicModule.Editor.ViewModels;
    using System.Windows.Controls;

    public partial class LogicPageManagementView : UserControl, IWeakEventListenerHost
    {
        public LogicPageManagementView(ILogicPageManagementViewModelIncarnator<ILogicPageManagementViewModel> viewModelIncarnator)
        {
            // The incarnator, not the view model, is the DataContext, so XAML bindings go through
            // it; Model exposes the view model it held at construction.
            this.DataContext = viewModelIncarnator;
            this.Model = viewModelIncarnator.ViewModel;
            // Created before InitializeComponent so the collection is present for any weak
            // listener registered while the XAML loads.
            this.WeakEventListenerCollection = new WeakEventListenerCollection();

            this.InitializeComponent();
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        public ILogicPageManagementViewModel Model { get; }
    }
}
