/*
 * Property panel model for a channel item, which also keeps the item's path, copied once when the
 * model is built.
 */
namespace Sollemex.VisuModule.Editor.Preview
{
    public class ChannelPreviewPropertyModel : PreviewPropertyModel
    {
        public ChannelPreviewPropertyModel(MenuItem selectedItem)
            : base(selectedItem)
        {
            Path = selectedItem.Path;
        }

        public string Path { get; set; }
    }
}
