/*
 * Hosts the message service view, with the view model set as DataContext before
 * InitializeComponent loads the XAML.
 */
namespace Selsatia.Sollemex.View
{
  using Selsatia.Sollemex.Core.Interfaces;
  using System.Diagnostics.CodeAnalysis;

  /// <summary>
  ///   Interaction logic for MessageServiceControl.xaml
  /// </summary>
  public partial class MessageServiceControl
  {
    public MessageServiceControl(IMessageServiceViewModel viewModel)
    {
      this.DataContext = viewModel;
      this.InitializeComponent();
    }
  }
}
