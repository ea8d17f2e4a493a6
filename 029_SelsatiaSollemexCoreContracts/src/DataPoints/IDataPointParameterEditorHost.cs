using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   /// <summary>
   /// Exposes the data point shown in the parameter editor.
   /// </summary>
   public interface IDataPointParameterEditorHost : INotifyPropertyChanged
   {
      /// <summary>
      /// The current used dataPointInfo.
      /// Note:
      /// Use it as read only. No direct modification is allowed.
      /// </summary>
      IDataPointInfo SelectedDataPointInfo { get; }
   }
}
