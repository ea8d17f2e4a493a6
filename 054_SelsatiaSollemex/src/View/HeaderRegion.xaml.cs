using System.Windows.Controls;

using Selsatia.Sollemex.ViewModel;


namespace Selsatia.Sollemex.View
{
    /// <summary>
    /// Interaction logic for HeaderRegion.xaml
    /// </summary>
    public partial class HeaderRegion : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HeaderRegion" /> class.
        /// </summary>
        public HeaderRegion()
        {
            // Without a view model, the header inherits its parent's DataContext.
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HeaderRegion" /> class.
        /// </summary>
        /// <param name="headerRegionViewModel">The header region view model.</param>
        public HeaderRegion(IHeaderRegionViewModel headerRegionViewModel)
        {
            // Set before InitializeComponent, so the header's elements inherit the view model as
            // DataContext from the moment they are created.
            DataContext = headerRegionViewModel;
            InitializeComponent();
        }
    }
}
