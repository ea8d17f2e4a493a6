using System.ComponentModel;

namespace Selsatia.Sollemex.WPFSetup.ViewModels
{
    /// <summary>
    /// Base of the view models: tells the views' bindings when a property changes.
    /// </summary>
    public abstract class NotifyPropertyBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
