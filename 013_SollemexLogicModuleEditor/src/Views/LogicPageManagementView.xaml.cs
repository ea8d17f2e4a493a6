/*
 * Code-behind for the logic page management view that routes command-binding handlers for
 * creating, copying, pasting and deleting logic pages to the view model held by an incarnator.
 * Each CanExecute handler first checks that a view model exists and then asks it whether the
 * action is allowed. The Executed handlers call the matching view model method directly. The view
 * also keeps a weak event listener collection for its listener-host interface.
 */
namespace Sollemex.LogicModule.Editor.Views
{
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Interfaces.Core;
    using Sollemex.LogicModule.Editor.ViewModels;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class LogicPageManagementView : UserControl, IWeakEventListenerHost
    {
        private readonly ILogicPageManagementViewModelIncarnator<ILogicPageManagementViewModel> viewModelIncarnator;

        public LogicPageManagementView(ILogicPageManagementViewModelIncarnator<ILogicPageManagementViewModel> viewModelIncarnator)
        {
            // The incarnator, not the view model, is the DataContext, so XAML bindings go through
            // it; Model exposes the view model it holds, which it resolves when the view is
            // navigated to (after construction).
            this.DataContext = viewModelIncarnator;
            this.viewModelIncarnator = viewModelIncarnator;
            this.WeakEventListenerCollection = new WeakEventListenerCollection();

            this.InitializeComponent();
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        /// <summary>
        /// Reads through the incarnator on every access rather than caching, so it reflects
        /// whatever view model the incarnator currently holds and can be null before one is
        /// resolved.
        /// </summary>
        public ILogicPageManagementViewModel Model => this.viewModelIncarnator.ViewModel;

        private void NewCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // WPF re-queries CanExecute repeatedly, including before the view model exists; the
            // null guard reports false in that case instead of throwing.
            e.CanExecute = this.Model != null && this.Model.CanCreateNewLogicPage();
        }

        private void NewCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // There is no null check here because the command is only run once CanExecute has
            // reported true, which already required Model to be non-null.
            this.Model.CreateNewLogicPageCommandHandler();
        }

        private void CopyCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.Model != null && this.Model.CanCopySelectedPages();
        }

        private void CopyCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.Model.CopySelectedPages();
        }

        private void PasteCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.Model != null && this.Model.CanPasteLogicPages();
        }

        private void PasteCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.Model.PasteLogicPages();
        }

        private void DeleteCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.Model != null && this.Model.CanDeleteSelectedPages();
        }

        private void DeleteCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            this.Model.DeleteSelectedPages();
        }
    }
}
