/*
 * Code-behind for the last-changed-project view; the parameterized constructor sets the given view
 * model as DataContext before loading the XAML, so bindings resolve against it.
 */
namespace Selsatia.Sollemex.Core.Ui.ChangeLog
{
    using Selsatia.Sollemex.Core.Ui.Interfaces.ChangeLog;

    /// <summary>
    /// Interaction logic for LastProjectChanged.xaml
    /// </summary>
    public partial class LastProjectChanged
    {
        /// <inheritdoc />
        public LastProjectChanged()
        {
            this.InitializeComponent();
        }

        /// <inheritdoc />
        public LastProjectChanged(ILastChangedProjectViewModel dataContext)
        {
            this.DataContext = dataContext;
            this.InitializeComponent();
        }
    }
}
