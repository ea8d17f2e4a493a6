/*
 * Wraps a dynamic model and exposes only its id, its subtype and an in-memory index string, which
 * is what smart index calculation needs. Values written to the index stay in this object and never
 * reach the model.
 */
using System.ComponentModel;

using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Models;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Sollemex.LegacyModule.Building.ViewModel
{
    /// <summary>
    ///     Wraps a building model and exposes the data required for generating indexes.
    /// </summary>
    public class PseudoBuildingViewModel : IPseudoBuildingViewModel
    {
        private ISmartIndex smartIndex;

        private TypedElementSubTypeEnum subType;

        private IDynamicModel model;

        /// <summary>
        /// Starts at "1" and changes only through the SmartIndex setter delegate; it is never read
        /// from the model.
        /// </summary>
        private string index = "1";

        public PseudoBuildingViewModel(IDynamicModel model)
        {
            this.model = model;
            var channelSubTypeConverter = TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum));
            // The Subtype member is converted to the enum once, so an unconvertible value throws
            // here and later changes to the model are not reflected.
            this.subType = (TypedElementSubTypeEnum)channelSubTypeConverter.ConvertFrom(model.GetMember("Subtype"));
        }

        public ISmartIndex SmartIndex
        {
            get
            {
                if (this.smartIndex == null)
                {
                    // Created lazily on first access; both closures use the index field, so every
                    // caller shares one index.
                    this.smartIndex = new SmartIndex(() => this.index, value => this.index = value);
                }
                return this.smartIndex;
            }
        }

        public IIdObject IdObject
        {
            get
            {
                return this.model.Id;
            }
        }

        public TypedElementSubTypeEnum SubType
        {
            get
            {
                return this.subType;
            }
        }

    }
}
