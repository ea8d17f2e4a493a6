/*
 * Property panel model for folder items; it adds nothing to the base model's id, name and type.
 */
namespace Sollemex.VisuModule.Editor.Preview
{
    public class FolderPreviewPropertyModel : PreviewPropertyModel
    {
        public FolderPreviewPropertyModel(MenuItem selectedItem)
            : base(selectedItem)
        {
        }
    }
}
