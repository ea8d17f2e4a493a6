namespace Sollemex.LogicModule.Editor.Views
{
    using Sollemex.LogicModule.Editor.ViewModels;

    public partial class ChooseDataPointDialogView
    {
        /// <summary>
        /// Declares no base class here; the XAML root sets it as SelsatiaWindow.
        /// </summary>
        public ChooseDataPointDialogView()
        {
            this.InitializeComponent();
        }
    }
}
