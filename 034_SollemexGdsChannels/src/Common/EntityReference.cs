using System.ComponentModel;
using System.Runtime.CompilerServices;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Sollemex.GdsChannels.Common
{
    /// <summary>
    ///     Holds the link to an entity and the entity loaded for it.
    /// </summary>
    /// <typeparam name="T">The <see cref="IServiceObject" /> of the entity.</typeparam>
    public class EntityReference<T> : INotifyPropertyChanged where T : IServiceObject
    {
        private T value;
        private EntityLink reference;

        #region Properties

        /// <summary>
        ///     Gets or sets the link to the entity
        /// </summary>
        public EntityLink Reference
        {
            get { return reference; }
            // SetProperty takes the raiser explicitly, so the name is passed as a literal and a
            // rename must update it by hand.
            set { this.SetProperty(ref reference, value, OnPropertyChanged, "Reference"); }
        }

        /// <summary>
        ///     The loaded entity
        /// </summary>
        public T Object
        {
            get { return value; }
            // The field is named value, so this.value is needed here to tell it apart from the
            // setter's value keyword.
            set { this.SetProperty(ref this.value, value, OnPropertyChanged, "Object"); }
        }

        #endregion properties

        #region Events

        /// <summary>
        ///     Triggered, when the link or the loaded entity changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion events

        /// <summary>
        /// Copying the handler first means a subscriber removed on another thread between the check
        /// and the call cannot cause a null call.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
