/*
 * Shows the licence as RTF loaded from a file beside the running assembly, or an error naming the
 * expected path if the file is missing.
 */
using Selsatia.Sollemex.WPFSetup.Properties;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Reflection;

namespace Selsatia.Sollemex.WPFSetup.Views
{
    /// <summary>
    /// Interaktionslogik für LicenceView.xaml
    /// </summary>
    public partial class LicenceView : UserControl
    {
        public LicenceView(object context)
        {
            InitializeComponent();
            this.DataContext = context;

            // The path is the running assembly's folder, then a License subfolder, then the file
            // name taken from the project resources.
            string path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "License", Properties.Resources.LicenseFile);
            if (File.Exists(path))
            {
                using (StreamReader reader = new StreamReader(path))
                {
                    // Only the reader's underlying stream is used. The RTF replaces the box's
                    // current selection, and disposing the reader closes the stream.
                    this.licenceTextBox.Selection.Load(reader.BaseStream, DataFormats.Rtf);
                }
            }
            else
                this.licenceTextBox.Selection.Text = "ERROR: No license file found under given path: " + Environment.NewLine + path;
        }
    }
}
