using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Selsatia.Sollemex.WPFSetup.ViewModels
{
    /// <summary>
    /// Holds the overall progress the engine reports while it applies.
    /// </summary>
    public class ProgressViewModel : NotifyPropertyBase
    {
        private int percentage;

        public ProgressViewModel(BootstrapperApplication model)
        {
            model.Progress += (sender, e) => Percentage = e.OverallPercentage;
        }

        public int Percentage
        {
            get { return percentage; }
            private set { percentage = value; OnPropertyChanged("Percentage"); }
        }
    }
}
