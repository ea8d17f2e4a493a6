/*
 * Picks a container style for items depending on whether they are ImageItem entries that carry
 * text.
 */
namespace Selsatia.Sollemex.Interactivity
{
    using System.Windows;
    using System.Windows.Controls;

    using Selsatia.Sollemex.Universal.Items;

    public class ImageItemStyleSelector : StyleSelector
    {
        private Style imageItemContainerStyle;

        private Style imageItemContainerStyleText;

        public Style ImageItemContainerStyle
        {
            get => this.imageItemContainerStyle;

            set => this.imageItemContainerStyle = value;
        }

        public Style ImageItemContainerStyleText
        {
            get => this.imageItemContainerStyleText;

            set => this.imageItemContainerStyleText = value;
        }

        /// <summary>
        /// Only an ImageItem with null or empty Text gets ImageItemContainerStyle; every other
        /// item, ImageItem or not, gets ImageItemContainerStyleText, and a style left unset comes
        /// back as null.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is ImageItem image)
            {
                if (string.IsNullOrEmpty(image.Text))
                {
                    return this.ImageItemContainerStyle;
                }

                return this.ImageItemContainerStyleText;
            }

            return this.ImageItemContainerStyleText;
        }
    }
}
