/*
 * Puts the WPF OpenFileDialog behind IOpenFileDialog. Every property reads or writes the one
 * wrapped dialog directly. Values set before ShowDialog configure that dialog, and FileName or
 * FileNames read afterwards give the user's choice. ShowDialog passes back true when the user
 * accepts and false when they cancel.
 */
using Microsoft.Win32;

namespace Selsatia.Sollemex.Universal.FileDialog
{
    public class OpenFileDialogWrapper : IOpenFileDialog
    {
        private readonly OpenFileDialog fileDialog;

        public OpenFileDialogWrapper()
        {
            fileDialog = new OpenFileDialog();
        }

        public string FileName
        {
            get => fileDialog.FileName;
            set => fileDialog.FileName = value;
        }

        public string Filter
        {
            get => fileDialog.Filter;
            set => fileDialog.Filter = value;
        }

        public string DefaultExt
        {
            get => fileDialog.DefaultExt;
            set => fileDialog.DefaultExt = value;
        }

        public string Title
        {
            get => fileDialog.Title;
            set => fileDialog.Title = value;
        }

        public bool Multiselect
        {
            get => fileDialog.Multiselect;
            set => fileDialog.Multiselect = value;
        }

        /// <summary>
        /// When Multiselect is true this holds every selected path, and FileName holds the first of
        /// them.
        /// </summary>
        public string[] FileNames => fileDialog.FileNames;

        public bool? ShowDialog()
        {
            return fileDialog.ShowDialog();
        }
    }
}
