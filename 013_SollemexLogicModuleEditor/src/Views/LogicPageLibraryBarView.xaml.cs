namespace Sollemex.LogicModule.Editor.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// The node library bar beside a logic page; it shows the page's library bar view model.
    /// </summary>
    public partial class LogicPageLibraryBarView : UserControl
    {
        public LogicPageLibraryBarView()
        {
            this.InitializeComponent();
        }
    }
}
