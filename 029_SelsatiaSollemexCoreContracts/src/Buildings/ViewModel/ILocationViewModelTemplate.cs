/*
 * Describes a draggable, serializable, positionable template that carries a location model and a
 * name. ILocationViewModel.CreateTypedElement takes such a template to create a new typed element.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel
{
    public interface ILocationViewModelTemplate : IDragSource, ITransferObject, ISerializable, IPositionable, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the location model of this template.
        /// </summary>
        ILocationModel ModelTemplate { get; }
        /// <summary>
        /// Display name of the template; this contract only allows reading it.
        /// </summary>
        String Name { get; }
    }
}
