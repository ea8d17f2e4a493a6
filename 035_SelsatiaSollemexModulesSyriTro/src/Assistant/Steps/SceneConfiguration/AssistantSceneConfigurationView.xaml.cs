/*
 * Code-behind for the scene configuration view. The incarnator becomes the data context before
 * InitializeComponent, so bindings resolve against it from the start.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts.Assistant;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.SceneConfiguration
{
  /// <summary>
  /// Interaction logic for AssistantSceneConfigurationView.xaml
  /// </summary>
  public partial class AssistantSceneConfigurationView : UserControl
  {
    public AssistantSceneConfigurationView(IAssistantViewModelIncarnator<IAssistantSceneConfigurationStepViewModel> incarnator)
    {
      DataContext = incarnator;
      InitializeComponent();
    }
  }
}
