/*
 * Holds a device's id and display name for a list. When it is built from a device model, it copies
 * the id and name and keeps the name in step with the model's EntityName through a property
 * observer. When it is built from plain strings, the name never changes after construction.
 */
using System;
using System.Linq.Expressions;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Sollemex.LogicModule.Editor.ViewModels
{
    /// <summary>
    /// Represents a device model in the device list.
    /// </summary>
    public class DeviceListEntry : ViewModelBase
    {
        public DeviceListEntry(IPhysicalDeviceModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            this.name = model.EntityName;
            this.id = model.Id.Id;

            // Each later EntityName change on the model calls HandleDeviceNameChange, which sets
            // Name through SetProperty so bound views are notified.
            PropertyObserverFactory.CreateStatic(model, () => model.EntityName, HandleDeviceNameChange, false)
                .Register(this);
        }

        public DeviceListEntry(string id, string name)
        {
            this.name = name;
            this.id = id;
        }

        /// <summary>
        /// Gets the id
        /// </summary>
        public string Id => this.id;

        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        public string Name
        {
            get => this.name;
            private set => this.SetProperty(ref this.name, value);
        }

        #region handle changes of parent models

        private void HandleDeviceNameChange(IPhysicalDeviceModel sender)
        {
            this.Name = sender.EntityName;
        }

        #endregion

        #region private fields

        /// <summary>
        /// Fixed at construction; a device rename changes only the name, never the id.
        /// </summary>
        private readonly string id;

        private string name;

        #endregion
    }
}
