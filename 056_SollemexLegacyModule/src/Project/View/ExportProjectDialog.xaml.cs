/*
 * Code-behind for the export dialog. It is constructed like the other project views, optionally
 * with an injected incarnator set as its DataContext. It implements Prism's INavigationAware, but
 * all three navigation callbacks throw NotSupportedException, so any Prism navigation call into
 * them fails.
 */
using System;
using Microsoft.Practices.Prism.Regions;
using Selsatia.Sollemex.Models;
using Sollemex.LegacyModule.Project.ViewModel;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Sollemex.LegacyModule.Project.View
{
    /// <summary>
    /// Interaction logic for ExportProjectDialog.xaml.
    /// </summary>
    public partial class ExportProjectDialog : INavigationAware
    {
        public ExportProjectDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The incarnator object itself becomes the DataContext that the XAML bindings resolve
        /// against.
        /// </summary>
        public ExportProjectDialog(IViewModelIncarnator<ExportProjectViewModel> exportProjectViewModel)
            : this()
        {
            DataContext = exportProjectViewModel;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            throw new NotSupportedException();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            throw new NotSupportedException();
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            throw new NotSupportedException();
        }
    }
}
