namespace Sollemex.GdsChannels.Scenes.Views
{
    using System.Windows.Controls;

    using Selsatia.Sollemex.Universal.Mvvm;

    using Sollemex.GdsChannels.Scenes.ViewModels;

    /// <summary>
    /// Interaction logic for SceneSetTriggerView.xaml
    /// </summary>
    public partial class SceneSetTriggerView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SceneSetTriggerView"/> class.
        /// </summary>
        public SceneSetTriggerView()
        {
            // Loads the XAML-defined layout; the view has no code-behind logic of its own.
            this.InitializeComponent();
        }
    }
}
