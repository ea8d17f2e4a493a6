using System;
using System.Globalization;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.As2Config
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Class for <see cref="InputOutputComponentParserBase"/>.
    /// </summary>
    public class InputOutputComponentParserBase
    {
        private readonly int baseNo;

        /// <summary>
        /// Initializes a new instance of the <see cref="InputOutputComponentParserBase"/> class.
        /// </summary>
        /// <param name="baseNo">The base number.</param>
        protected InputOutputComponentParserBase(int baseNo)
        {
            this.baseNo = baseNo;
        }

        /// <summary>
        /// Creates the component ids.
        /// </summary>
        /// <param name="hardwareId">The hardware identifier.</param>
        /// <param name="inputChannels">The input channels.</param>
        /// <returns>The Input Channel with assigned id.</returns>
        protected IDictionary<IChannelModel, string> CreateComponentIds(string hardwareId,
            List<IChannelModel> inputChannels)
        {
            // Ids are numbered consecutively from baseNo, so with baseNo 1 and hardware id "H7"
            // the channels get "1H7", "2H7", "3H7".
            var i = this.baseNo;
            // Sorting sorts the caller's list in place. It also gives each channel the same id on
            // every run regardless of the incoming order.
            inputChannels.Sort(CompareGdsObjectByLogicalName);
            return inputChannels.ToDictionary(c => c, c =>
            {
                // Invariant culture keeps the number free of culture-specific digits or
                // separators.
                var result = string.Format("{0}{1}", i.ToString(CultureInfo.InvariantCulture), hardwareId);
                // The counter is captured by the lambda, so ids depend on ToDictionary walking the
                // sorted list in order. A channel that appears twice makes ToDictionary throw.
                i++;
                return result;
            });
        }

        private int CompareGdsObjectByLogicalName(IChannelModel x, IChannelModel y)
        {
            // Names that differ only in case compare equal, so their relative order is not fixed
            // by this comparison.
            return string.Compare(x.LogicalName, y.LogicalName, StringComparison.OrdinalIgnoreCase);
        }
    }
}
