/*
 * A datapoint view list item as the UI sees it: location, function, an editable name, and the
 * value in both storage and display form.
 */
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  public interface IDatapointviewListItemNotifyViewModel
  {
    Core.Contracts.Buildings.ILocationModel Location { get; }
    Core.Contracts.Channel.IFunctionModel Function { get; }
    /// <summary>
    /// Name is the only settable member.
    /// </summary>
    string Name { get; set; }
    string StorageValue { get; }
    string DisplayValue { get; }
  }
}
