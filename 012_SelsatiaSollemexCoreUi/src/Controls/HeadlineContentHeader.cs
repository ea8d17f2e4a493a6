using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.Controls
{
    /// <summary>
    /// A card with a headline above its content; the content shows while IsExpanded is true, and
    /// IsChevronVisible tells whether the headline offers the expand chevron.
    /// </summary>
    public class HeadlineContentHeader : HeaderedContentControl
    {
        public static readonly DependencyProperty IsChevronVisibleProperty =
            DependencyProperty.Register(nameof(IsChevronVisible), typeof(bool), typeof(HeadlineContentHeader), new PropertyMetadata(false));

        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register(nameof(IsExpanded), typeof(bool), typeof(HeadlineContentHeader), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool IsChevronVisible
        {
            get { return (bool)GetValue(IsChevronVisibleProperty); }
            set { SetValue(IsChevronVisibleProperty, value); }
        }

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }
    }
}
