/*
 * Shows a license agreement in the dialog's rich text box, loaded as RTF from a culture-specific
 * folder beside the executing assembly. The constructor asks GetLicensePath for a file path, which
 * prefers the current UI culture and falls back to the en-GB copy. When even that file is absent,
 * the box shows an error message containing the path instead.
 */
namespace Selsatia.Sollemex.Core.Ui.User
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Threading;
    using System.Windows;
    using Selsatia.Sollemex.CustomControls;
    using Selsatia.Sollemex.Universal.Helper;

    /// <summary>
    /// Interaction logic for SetupInstallerRemoteAccessDialog.xaml.
    /// </summary>
    public partial class SetupInstallerRemoteAccessDialog : SelsatiaWindow
    {
        private const string LicensePath = "Licenses";
        private const string DefaultCultureTag = "en-GB";
        private const string LicenseFileName = "licenseAgreement.rtf";

        public SetupInstallerRemoteAccessDialog()
        {
            this.InitializeComponent();

            // The returned path may still not exist, because the en-GB fallback is never checked;
            // the existence test below covers that case.
            var path = GetLicensePath();
            if (File.Exists(path))
            {
                using (var fileSteam = new StreamReader(path))
                {
                    // Only the underlying stream is used; the reader opens the file and disposes
                    // it once loading finishes.
                    this.licenseTextBox.Selection.Load(fileSteam.BaseStream, DataFormats.Rtf);
                }
            }
            else
            {
                this.licenseTextBox.Selection.Text = "ERROR: No license file found under given path: " + Environment.NewLine + path;
            }
        }

        /// <summary>
        /// Tries to find a specific license document in the current ui culture or fallback to the default license of UK.
        /// </summary>
        private string GetLicensePath()
        {
            string assemblyLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string culture;
            try
            {
                culture = CultureInfoHelper.UiCultureInfo.IetfLanguageTag;
            }
            catch (Exception)
            {
                culture = Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;
            }

            // With culture "de-DE" this gives <assembly
            // folder>\de-DE\Licenses\licenseAgreement.rtf.
            string localizedLicenseFilePath = Path.Combine(assemblyLocation, culture, LicensePath, LicenseFileName);
            
            if (File.Exists(localizedLicenseFilePath)) return localizedLicenseFilePath;

            return Path.Combine(assemblyLocation, DefaultCultureTag, LicensePath, LicenseFileName);
        }
    }
}
