namespace Selsatia.Sollemex.Universal.FileDialog
{
    /// <summary>
    /// The save-file dialog behind an interface, implemented by SaveFileDialogWrapper.
    /// </summary>
    public interface ISaveFileDialog
    {
        string FileName { get; set; }

        string Filter { get; set; }

        string DefaultExt { get; set; }

        string Title { get; set; }

        bool? ShowDialog();
    }
}
