/*
 * Puts the WPF SaveFileDialog behind ISaveFileDialog, with each property passed straight through
 * to one dialog created per wrapper. Set Filter, DefaultExt, Title and FileName before ShowDialog.
 * After it returns true, FileName holds the chosen path.
 */
using Microsoft.Win32;

namespace Selsatia.Sollemex.Universal.FileDialog
{
    public class SaveFileDialogWrapper : ISaveFileDialog
    {
        private readonly SaveFileDialog fileDialog;

        public SaveFileDialogWrapper()
        {
            fileDialog = new SaveFileDialog();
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

        public bool? ShowDialog()
        {
            return fileDialog.ShowDialog();
        }
    }
}
