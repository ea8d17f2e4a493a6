/*
 * Wraps the report preview view model for Prism region navigation, setting
 * BindingErrorListener.Skip while the preview exists and clearing it and disposing the view model
 * on navigating away.
 */
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Interactivity;
using Prism.Regions;

namespace Selsatia.Sollemex.Core.Ui.Reports
{
   public class ReportingViewModelIncarnator : ContextFreeViewModelIncarnator<IReportPreviewViewModel>
   {
       public ReportingViewModelIncarnator(IReportPreviewViewModel viewModel) :
           base(viewModel)
       {
           BindingErrorListener.Skip = true;
       }

       public override bool IsNavigationTarget(NavigationContext navigationContext)
       {
           // Returning false makes Prism create a new view for each navigation instead of reusing
           // this one.
           return false;
       }

       public override void OnNavigatedFrom(NavigationContext navigationContext)
       {
           base.OnNavigatedFrom(navigationContext);
           BindingErrorListener.Skip = false;
           ViewModel.Dispose();
       }
   }
}
