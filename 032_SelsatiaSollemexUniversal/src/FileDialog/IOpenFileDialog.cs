namespace Selsatia.Sollemex.Universal.FileDialog
{
    /// <summary>
    /// The open-file dialog behind an interface, implemented by OpenFileDialogWrapper.
    /// </summary>
    public interface IOpenFileDialog
    {
        string FileName { get; set; }

        string Filter { get; set; }

        string DefaultExt { get; set; }

        string Title { get; set; }

        bool Multiselect { get; set; }

        string[] FileNames { get; }

        bool? ShowDialog();
    }
}
