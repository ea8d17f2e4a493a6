/*
 * Pairs a capability check with building a sidebar user control for a data point view model.
 */
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   public interface IDataPointSidebarViewProvider
   {
      bool CanProvideView(IDataPointViewModel dataPointViewModel);

      UserControl ProvideSidebarView(IDataPointViewModel dataPointViewModel);
   }
}
