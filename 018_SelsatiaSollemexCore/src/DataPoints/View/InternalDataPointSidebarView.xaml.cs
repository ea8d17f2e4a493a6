/*
 * Code-behind for the internal data point sidebar: the injecting constructor first runs the
 * parameterless one, which loads the XAML, and then sets the given incarnator itself, not a
 * sidebar view model, as the data context.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Core.DataPoints.Models;
using Selsatia.Sollemex.Core.Navigation;

namespace Selsatia.Sollemex.Core.DataPoints.View
{
    /// <summary>
    /// Interaktionslogik für InternalDataPointSidebarView
    /// </summary>
    public partial class InternalDataPointSidebarView
    {
        public InternalDataPointSidebarView(RefreshContextViewModelIncarnator<IInternalDataPointSidebarViewModel, IInternalDataPointModel> internalDataPointSidebarViewModel) : this()
        {
            this.DataContext = internalDataPointSidebarViewModel;
        }

        public InternalDataPointSidebarView()
        {
            InitializeComponent();
        }
    }
}
