namespace Sollemex.VisuModule.Editor.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using Sollemex.VisuModule.Editor.Preview;

    using ChannelPreviewPropertyModel = Sollemex.VisuModule.Editor.Preview.ChannelPreviewPropertyModel;
    using FolderPreviewPropertyModel = Sollemex.VisuModule.Editor.Preview.FolderPreviewPropertyModel;

    public class VisuEditorPropertiesTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// When overridden in a derived class, returns a <see cref="T:System.Windows.DataTemplate"/> based on custom logic.
        /// </summary>
        /// <param name="item">The data object for which to select the template.</param>
        /// <param name="container">The data-bound object.</param>
        /// <returns>
        /// Returns a <see cref="T:System.Windows.DataTemplate"/> or null. The default value is null.
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Null items, non-preview items and containers that are not FrameworkElements get
            // null, and WPF then falls back to its default template.
            if (container is FrameworkElement && item != null && item is PreviewPropertyModel)
            {
                FrameworkElement element = (FrameworkElement)container;

                var channelPreviewPropertyModel = item as PreviewPropertyModel;
                // Channel and folder models are tested first; any other preview model falls
                // through to the building template.
                if (channelPreviewPropertyModel is ChannelPreviewPropertyModel)
                {
                    // FindResource throws if no resource has this key in the element's lookup
                    // chain; the "as" cast yields null if the resource exists but is not a
                    // DataTemplate.
                    return element.FindResource("ChannelPropertiesTemplate") as DataTemplate;
                }

                if (channelPreviewPropertyModel is FolderPreviewPropertyModel)
                {
                    return element.FindResource("FolderPropertiesTemplate") as DataTemplate;
                }

                return element.FindResource("BuildingPropertiesTemplate") as DataTemplate;
            }

            return null;
        }
    }
}
