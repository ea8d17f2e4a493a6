namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;

    using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
    using Selsatia.Sollemex.Universal.Helper;

    /// <summary>
    ///     Class is used to bind two different values of a IGdsEventForValueChanged to the MainWindow.
    ///     Used for in the old client an new client a new value will be calculated, but the old value is
    ///     from KNX side.
    /// </summary>
    public class MonitorValues : IMonitorValues
    {
        /// <summary>
        /// The old <see cref="MonitorValues.OldValue"/> will not be calculated in the new client.
        /// This variable is handling this.
        /// </summary>
        private bool canWriteValueInProperty = true;

        /// <summary>
        /// Absolutly new value from gds.
        /// </summary>
        public string NewValue { get; set; }

        /// <summary>
        /// This value will be calculated in the new client, but it must be bound to the old value.
        /// The value must be updated by the GDS event!.
        /// </summary>
        public string OldValue { get; set; }

        /// <summary>
        /// Disable gds value updates. The <see cref="MonitorValues.OldValue"/> will not be updatet.
        /// </summary>
        public void DisableGdsValueUpdates()
        {
            this.canWriteValueInProperty = false;
        }

        /// <summary>
        /// Enable gds value updates. The <see cref="MonitorValues.OldValue"/> will be updatet.
        /// </summary>
        public void EnableGdsValueUpdates()
        {
            this.canWriteValueInProperty = true;
        }

        /// <summary>
        /// Updates the values.
        /// </summary>
        /// <param name="newGdsDataPointValue">The new GDS data point value.</param>
        public void UpdateValues(IGdsEventForValueChanged newGdsDataPointValue)
        {
            // Any error code other than Success gives NewValue an empty string, not null. OldValue
            // is still copied below.
            if (newGdsDataPointValue.Error.Code != GdsErrorCodes.Success)
            {
                this.NewValue = string.Empty;
            }
            else
            {
                this.NewValue = newGdsDataPointValue.New;
            }

            // OldValue is assigned whatever the update flag says. The flag only changes which
            // change notification is raised.
            this.OldValue = newGdsDataPointValue.Old;

            this.RaisePropertyChanged();
        }

        private void RaisePropertyChanged()
        {
            //Update all (OldValue must read manually)
            if (this.canWriteValueInProperty)
            {
                // An empty property name tells WPF that every property changed, so bindings to
                // both values refresh.
                this.OnPropertyChanged(string.Empty);
            }
            else
            {
                // With updates disabled, only OldValue is announced, so bindings to NewValue do
                // not refresh.
                this.OnPropertyChanged(PropertyNameResolver.GetPropertyName(() => this.OldValue));
            }
        }

        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Raises the <see cref="PropertyChanged" /> event.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The handler is copied to a local so an unsubscribe between the check and the call
            // cannot cause a null invocation.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
