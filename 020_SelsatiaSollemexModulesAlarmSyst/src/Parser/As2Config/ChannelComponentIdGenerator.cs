namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.As2Config
{
    using Core.Contracts;
    using Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Assigns each channel of a component a panel id made from a running index and the component's
    /// hardware id.
    /// </summary>
    public class ChannelComponentIdGenerator : IChannelComponentIdGenerator
    {
        public IDictionary<IChannelModel, string> CreateInputIds(string hardwareId, List<IChannelModel> channels)
        {
            // Input ids count up from 1.
            return CreateComponentIds(hardwareId, channels, 1);
        }

        public IDictionary<IChannelModel, string> CreateOutputIds(string hardwareId, List<IChannelModel> channels)
        {
            // Output ids count up from 5, so they sit apart from input ids built on the same
            // hardware id.
            return CreateComponentIds(hardwareId, channels, 5);
        }

        private static int CompareGdsObjectByLogicalName(IChannelModel x, IChannelModel y)
        {
            // Case-insensitive ordinal compare, so the order does not depend on the current
            // culture.
            return string.Compare(x.LogicalName, y.LogicalName, StringComparison.OrdinalIgnoreCase);
        }



        //64 is isolator => 64(start) + 5(offset) = 69
        //68 is I/O module => 64(start) + 4(offset) = 68 (not 68 + 5 = 73)
        //99 is I/O module wireless
        private readonly IDictionary<string, string> hardwareIdMapping = new Dictionary<string, string>
        {
            { "69", "10" }, { "68", "11" }, { "99", "12" }
        };

        /// <summary>
        /// The ids depend on the order of the channel list, so the list is sorted first.
        /// </summary>
        private IDictionary<IChannelModel, string> CreateComponentIds(string hardwareId, List<IChannelModel> channels, int startIndex)
        {
            // Notice: The Sorting of the channels is necessary.
            // The Id's however need to be calculated like follows:
            // if one has only PullDown(0403) and Naut(0402) => ID 1 = PullDown, ID2 = Naut
            // if the other only has PullUp(0404) and Naut(0402) => ID 1 = Naut; ID2 = PullUp

            var currentIndex = startIndex;
            // Sorts the caller's list in place, so the caller sees the new order.
            channels.Sort(CompareGdsObjectByLogicalName);

            // Each channel may occur only once; a duplicate channel makes ToDictionary throw.
            return channels.ToDictionary(c => c, c =>
            {
                string result;
                // The first two characters select a replacement prefix, so the hardware id must be
                // at least two characters long or Substring throws.
                if (hardwareIdMapping.TryGetValue(hardwareId.Substring(0, 2), out var specialPrefix))
                {
                    // For example, hardware id "6812" at index 1 gives "11" + "1" + "12" =
                    // "11112".
                    result = specialPrefix + currentIndex.ToString(CultureInfo.InvariantCulture) + hardwareId.Substring(2);
                }
                else
                {
                    // For example, hardware id "4203" at index 1 gives "14203"; with outputs
                    // starting at 5, the same id gives "54203".
                    result = currentIndex.ToString(CultureInfo.InvariantCulture) + hardwareId;
                }

                currentIndex++;
                return result;
            });
        }
    }
}
