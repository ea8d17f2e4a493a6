/*
 * Wraps a group address model for display and drag and drop: the shown address is the model's raw
 * value formatted by the injected style converter, and a drag carries a serialized object holding
 * the model id and this type's name.
 */
using System.Runtime.Serialization;
using Microsoft.Practices.Prism.ViewModel;
using Selsatia.Sollemex.Core.DragDropTransferObjects;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.GaInformations
{
    public class GroupAddressViewModel: NotificationObject, IGroupAddressViewModel
    {
        private readonly IGroupAddressModel model;
        private readonly IGroupAddressStyleConverter groupAddressStyleConverter;

        public GroupAddressViewModel(IGroupAddressModel model, IGroupAddressStyleConverter groupAddressStyleConverter)
        {
            this.model = model;
            this.groupAddressStyleConverter = groupAddressStyleConverter;
        }

        public IGroupAddressModel Model
        {
            get { return this.model; }
        }

        public string GroupAddressValue
        {
            get
            {
                // Computed on each read, not cached, so it follows the converter's current style;
                // no change notice is raised from here.
                return groupAddressStyleConverter.GetStyledGroupAddress(model.Value);
            }
        }

        public IIdObject Id
        {
            get { return Model.Id; }
        }

        public string DragDropMessage {
            get
            {
                // A styled value X and model name Y give the message "X - Y".
                return string.Format("{0} - {1}", GroupAddressValue, model.Name);
            }
        }
        public ISerializable CreateTransferObject()
        {
            // GetType().Name is the runtime type, so a subclass would send its own name.
            return new SerializedServiceObject(Id, GetType().Name);
        }
    }
}
