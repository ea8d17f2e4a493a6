/*
 * Sizes a modal view by following the visibility of its GreyIsGrey element: when it becomes
 * visible, IsShowing turns true and the height sizes to the content; when it is hidden, the view
 * collapses to zero height.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.View
{
    /// <summary>
    /// Interaction logic for ModalView.xaml
    /// </summary>
    public partial class ModalView
    {
        /// <summary>
        /// Defaults to false, which matches the zero height the constructor sets.
        /// </summary>
        public static readonly DependencyProperty IsShowingProperty = DependencyProperty.Register("IsShowing",
            typeof(bool), typeof(ModalView), new PropertyMetadata(false));

        public ModalView()
        {
            InitializeComponent();
            GreyIsGrey.IsVisibleChanged += GreyIsGreyIsVisibleChanged;
            Height = 0;
        }

        public bool IsShowing
        {
            get
            {
                return (bool)GetValue(IsShowingProperty);
            }
            private set
            {
                SetValue(IsShowingProperty, value);
            }
        }

        private void GreyIsGreyIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            IsShowing = (bool)e.NewValue;
            // NaN means automatic height in WPF, so the view fits its content while showing.
            Height = IsShowing ? Double.NaN : 0;
        }
    }
}
