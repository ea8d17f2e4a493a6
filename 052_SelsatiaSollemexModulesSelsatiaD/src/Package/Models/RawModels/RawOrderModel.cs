using System.Linq;
using System.Collections.Generic;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
    /// <summary>
    /// IRawOrderModel implentation for RawOrderModel
    /// </summary>
    public class RawOrderModel : IRawOrderModel
    {
        /// <summary>
        /// IRawOrderModel.Number
        /// </summary>
        public string Number { get; internal set; }

        /// <summary>
        /// IRawOrderModel.Description
        /// </summary>
        public string Description { get; internal set; }

        /// <summary>
        /// IRawOrderModel.Variations
        /// </summary>
        public IEnumerable<IRawOrderVariationModel> Variations { get; internal set; }

        /// <summary>
        /// Item access indexer for Variations
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public IRawOrderVariationModel this[int index] => Variations.ToArray()[index];

        /// <summary>
        /// IRawOrderVariationModel implementation for RawVariationModel
        /// </summary>
        public class RawVariationModel : IRawOrderVariationModel
        {
            /// <summary>
            /// IRawOrderVariationModel.Index: Index for HvVariation purposes
            /// </summary>
            public int? Index { get; internal set; }

            /// <summary>
            /// IRawOrderVariationModel.Number
            /// </summary>
            public string Number { get; internal set; }

            /// <summary>
            /// IRawOrderVariationModel.Description
            /// </summary>
            public string Description { get; internal set; }
        }
    }
}
