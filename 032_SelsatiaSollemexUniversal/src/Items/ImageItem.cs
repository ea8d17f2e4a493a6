/*
 * Item that shows either an image or a text, depending on the constructor used. The field for the
 * other choice stays null.
 */
namespace Selsatia.Sollemex.Universal.Items
{
	using System.Windows.Media;

	public class ImageItem : ItemBase
	{
		private readonly ImageSource imageSource;
		private readonly string text;
		private RelayCommand changeImageSourceCommand;
		private RelayCommand clickCommand;

		public ImageItem(ImageSource imageSource)
		{
			this.imageSource = imageSource;
		}

		public ImageItem(string text)
		{
			this.text = text;
		}

		public RelayCommand ChangeImageSourceCommand
		{
			// Each command is created on its first read and then cached, so bindings always get
			// the same instance. Both commands always report that they can execute.
			get { return changeImageSourceCommand ?? (changeImageSourceCommand = new RelayCommand(param => ChangeImageSource(), param => CanChangeImageSource())); }
		}

		public RelayCommand ClickCommand
		{
			get { return clickCommand ?? (clickCommand = new RelayCommand(param => Click(), param => CanClick())); }
		}

		public ImageSource ImageSourceBase
		{
			get { return imageSource; }
		}

		public string Text
		{
			get { return text; }
		}

		public string Value
		{
			// Gives an empty string when built from text; otherwise it gives the image source's
			// string form.
			get { return imageSource == null ? string.Empty : imageSource.ToString(); }
		}

		private bool CanChangeImageSource()
		{
			return true;
		}

		private bool CanClick()
		{
			return true;
		}

		private void ChangeImageSource()
		{
		}

		private void Click()
		{
		}
	}
}
