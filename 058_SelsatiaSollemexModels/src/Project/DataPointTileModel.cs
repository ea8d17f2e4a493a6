using System.ComponentModel;
using System.Linq;
using Selsatia.Sollemex.Core.DataPoints.Models;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;

namespace Selsatia.Sollemex.Models.Project
{
    /// <summary>
    /// The model for the data point tile.
    /// </summary>
    public class DataPointTileModel : IDataPointTileModel
    {
        private readonly IAllDevicesCollectionProvider allDevicesCollectionProvider;

        public DataPointTileModel(IAllDevicesCollectionProvider allDevicesCollectionProvider)
        {
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Gets a value indicating whether there is at least one device added.
        /// </summary>
        public bool IsFinished { get; private set; }
        
        /// <summary>
        /// Checks if minimum criteria for tile completion are set.
        /// </summary>
        public void CheckIfFinished()
        {
            // Reset first so the result reflects only the current devices; once every device has
            // been removed, the tile goes back to unfinished.
            IsFinished = false;

            // Only physical devices count toward completion.
            if (allDevicesCollectionProvider.GetAllPhysicalDevices().Any())
            {
                IsFinished = true;
            }

            // Raised on every check, even when the value did not change.
            OnPropertyChanged("IsFinished");
        }

        /// <summary>
        /// Gets called if any property of this class changes. The <see cref="PropertyChanged"/> event will be executed.
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        private void OnPropertyChanged(string propertyName)
        {
            // The local copy keeps a handler removed after the null check from being invoked as
            // null.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
