/*
 * Wraps a location view model template for drag and drop and serializes it under the fixed key
 * ViewModelTemplate, so the template object itself must be serializable for the transfer to work.
 */
namespace Selsatia.Sollemex.Core.DragDropTransferObjects
{
    using Contracts.Buildings.ViewModel;
    using System;
    using System.Runtime.Serialization;
    using Universal.Helper;
    using Universal.Interfaces.DragDrop;

    /// <summary>
    /// TransferObject to move a Floorviewmodel or AreaViewModelTemplate in wpf drag & drop scenarios 
    /// </summary>
    [Serializable]
    public class TemplateTransferObject : ITransferObject
    {
        public TemplateTransferObject(ILocationViewModelTemplate dragItem)
        {
            this.ViewModelTemplate = dragItem;
        }

        protected TemplateTransferObject(SerializationInfo info, StreamingContext context)
        {
            this.ViewModelTemplate = (ILocationViewModelTemplate)info.GetValue("ViewModelTemplate", typeof(ILocationViewModelTemplate));
        }

        public string Name { get; private set; }
        public ILocationViewModelTemplate ViewModelTemplate { get; set; }

        /// <summary>
        /// Virtual so derived transfer objects can add their own values; overrides still need to
        /// write ViewModelTemplate, because the protected constructor reads it.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ViewModelTemplate", this.ViewModelTemplate);
        }
    }
}
