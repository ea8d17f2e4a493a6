using System.ComponentModel;
using System.Runtime.CompilerServices;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Core.DataPoints.Models
{
    public class MonitorValues : IMonitorValues, INotifyPropertyChanged
    {
        private bool canWriteValueInProperty = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public string NewValue { get; set; }

        public string OldValue { get; set; }

        public void DisableGdsValueUpdates()
        {
            /* 
             * This is a fix for the text blocks in TYPE A datapoint, as well as the progress bar for TYPE A and TYPE C datapoint.
             * It's been made so as to ensure that when the datapoint is disabled, we are not allowed to update the values, by means of disable the binding to DataPointModel's "Value" property.
             */
            this.canWriteValueInProperty = false;
        }

        public void EnableGdsValueUpdates()
        {
            this.canWriteValueInProperty = true;
        }

        /// <summary>
        /// If the update has an error, NewValue is cleared while OldValue is still taken from the
        /// update.
        /// </summary>
        public void UpdateValues(GdsDataPointValue newGdsDataPointValue)
        {
            if (newGdsDataPointValue.HasError)
            {
                this.NewValue = string.Empty;
            }
            else
            {
                this.NewValue = newGdsDataPointValue.NewValue;
            }

            // Both values are always stored. Only the change notification depends on whether
            // updates are enabled.
            this.OldValue = newGdsDataPointValue.OldValue;
            this.RaisePropertyChanged();
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler propertyChangedHandler = this.PropertyChanged;
            if (propertyChangedHandler == null)
            {
                return;
            }

            propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
        }

        private void RaisePropertyChanged()
        {
            if (this.canWriteValueInProperty)
            {
                // An empty property name tells WPF bindings to refresh every property of this
                // object.
                this.OnPropertyChanged(string.Empty); // all of this object's properties'
            }
            else
            {
                // While updates are disabled, only OldValue is announced. Bindings on NewValue
                // keep their last shown value, even though the property itself has changed.
                this.OnPropertyChanged(PropertyNameResolver.GetPropertyName(() => this.OldValue));
            }
        }
    }
}
