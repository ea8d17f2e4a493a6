/*
 * Keeps a modal overlay out of the layout while hidden: the height stays 0 until GreyIsGrey
 * becomes visible. IsShowing mirrors that visibility for bindings.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.View
{
    /// <summary>
    /// Interaction logic for ModalView.xaml
    /// </summary>
    public partial class ModalView
    {
        public static readonly DependencyProperty IsShowingProperty = DependencyProperty.Register(
            "IsShowing", typeof (bool), typeof (ModalView), new PropertyMetadata(default(bool)));

        public ModalView()
        {
            this.InitializeComponent();
            this.GreyIsGrey.IsVisibleChanged += this.GreyIsGreyIsVisibleChanged;
            this.Height = 0;
        }

        public bool IsShowing
        {
            get { return (bool) this.GetValue(IsShowingProperty); }
            private set { this.SetValue(IsShowingProperty, value); }
        }

        private void GreyIsGreyIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.IsShowing = (bool) e.NewValue;
            // NaN restores automatic height, so the view sizes to its content while showing and
            // takes no space when hidden.
            this.Height = this.IsShowing ? double.NaN : 0;
        }
    }
}
