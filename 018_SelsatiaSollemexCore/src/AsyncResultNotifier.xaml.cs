using Selsatia.Sollemex.CustomControls;

namespace Selsatia.Sollemex.Core
{
  /// <summary>
  /// Interaction logic for AsyncResultNotifier.xaml
  /// </summary>
  public partial class AsyncResultNotifier : SelsatiaPopup
  {
    public AsyncResultNotifier()
    {
      // InitializeComponent builds the XAML tree; until it runs, borderPopupContainer and
      // theTransform are null.
      InitializeComponent();
    }
  }
}
