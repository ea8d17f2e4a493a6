using System.Windows;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary> Busy toogle button to avoid duplicate function calls</summary>
    public class SelsatiaBusyToggleButton : SelsatiaButton
    {
        /// <summary>
        /// IsChecked Property
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool), typeof(SelsatiaBusyToggleButton), new PropertyMetadata(false));

        /// <summary>
        /// ShowBusyIndicator Property
        /// </summary>
        public static readonly DependencyProperty ShowBusyIndicatorProperty =
            DependencyProperty.Register("ShowBusyIndicator", typeof(bool), typeof(SelsatiaBusyToggleButton), new PropertyMetadata(false));

        /// <summary>
        /// CheckedContent Property
        /// </summary>
        public static readonly DependencyProperty CheckedContentProperty =
            DependencyProperty.Register(
                "CheckedContent", typeof(string),
                typeof(SelsatiaBusyToggleButton),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// UncheckedContent Property
        /// </summary>
        public static readonly DependencyProperty UncheckedContentProperty =
            DependencyProperty.Register(
                "UncheckedContent", typeof(string),
                typeof(SelsatiaBusyToggleButton),
                new PropertyMetadata(string.Empty));

        /// <summary> Is button checked </summary>
        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary> Shows the busy indicator </summary>
        public bool ShowBusyIndicator
        {
            get { return (bool)GetValue(ShowBusyIndicatorProperty); }
            set { SetValue(ShowBusyIndicatorProperty, value); }
        }

        /// <summary> Content when unchecked </summary>
        public string UncheckedContent
        {
            get { return (string)GetValue(UncheckedContentProperty); }
            set { SetValue(UncheckedContentProperty, value); }
        }

        /// <summary> Content when checked </summary>
        public string CheckedContent
        {
            get { return (string)GetValue(CheckedContentProperty); }
            set { SetValue(CheckedContentProperty, value); }
        }
    }
}
