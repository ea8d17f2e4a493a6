/*
 * Wraps a location model so that a smart index can be worked out without touching the model's own
 * index. The index lives only in this object's field, starting at "1", and is reached through a
 * lazily built SmartIndex. IdObject, Type, SubType and UiType cast the model and read or write
 * straight through to it. If the model is null, these members throw.
 */
namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;
    using ITypedElementBase = Selsatia.Sollemex.Core.Contracts.ITypedElementBase;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

    public class PseudoBuildingViewModel : IPseudoBuildingViewModel
    {
        private readonly ILocationModel model;
        /// <summary>
        /// Holds the starting value until the SmartIndex writes a new value through its setter
        /// delegate.
        /// </summary>
        private string index = "1";
        private ISmartIndex smartIndex;

        public PseudoBuildingViewModel(ILocationModel model)
        {
            this.model = model;
        }

        /// <summary>
        /// Built on first read. The two lambdas give the SmartIndex read and write access to the
        /// index field, so whatever it stores lands there and not in the model.
        /// </summary>
        public ISmartIndex SmartIndex => this.smartIndex ??= new SmartIndex(() => this.index, value => this.index = value);

        public IIdObject IdObject => ((IServiceObject)this.model).Id;

        public TypedElementTypeEnum Type { get => ((ITypedElementBase)this.model).Type; set => ((ITypedElementBase)this.model).Type = value; }

        public TypedElementSubTypeEnum SubType { get => ((ITypedElementBase)this.model).SubType; set => ((ITypedElementBase)this.model).SubType = value; }

        public UiTypeEnum UiType { get => ((ITypedElementBase)this.model).UiType; set => ((ITypedElementBase)this.model).UiType = value; }
    }
}
