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

        /// <summary>
        /// SelsatiaExecuteCommandHint Property
        /// </summary>
        public static readonly DependencyProperty SelsatiaExecuteCommandHintProperty =
            DependencyProperty.Register("SelsatiaExecuteCommandHint", typeof(SelsatiaPopup), typeof(SelsatiaBusyToggleButton),
                new PropertyMetadata(null, OnSelsatiaExecuteCommandHintChanged));

        /// <summary> Hint popup shown at the button; it is a logical child, so it binds to the button's data context </summary>
        public SelsatiaPopup SelsatiaExecuteCommandHint
        {
            get { return (SelsatiaPopup)GetValue(SelsatiaExecuteCommandHintProperty); }
            set { SetValue(SelsatiaExecuteCommandHintProperty, value); }
        }

        /// <summary>
        /// Keeps the popup in the button's logical tree so inherited values such as DataContext
        /// reach it. The old popup is detached before the new one is attached, and setting null
        /// only detaches.
        /// </summary>
        private static void OnSelsatiaExecuteCommandHintChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (SelsatiaBusyToggleButton)d;
            // Without this removal, a replaced popup would stay attached to the button next to its
            // successor.
            if (e.OldValue != null) button.RemoveLogicalChild(e.OldValue);
            if (e.NewValue != null) button.AddLogicalChild(e.NewValue);
        }

        /// <summary> Is button checked </summary>
        public bool IsChecked
        {
            // Nothing in this class changes IsChecked on click. It changes only when it is set or
            // bound, and it defaults to false.
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary> Shows the busy indicator </summary>
        public bool ShowBusyIndicator
        {
            // Defaults to false and has no change callback here, so any effect comes from the
            // template or from bindings.
            get { return (bool)GetValue(ShowBusyIndicatorProperty); }
            set { SetValue(ShowBusyIndicatorProperty, value); }
        }

        /// <summary> Content when unchecked </summary>
        public string UncheckedContent
        {
            // Both content strings default to an empty string, not null. This class never picks
            // between them itself.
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
