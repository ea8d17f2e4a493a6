/*
 * Converts between DataAssignmentSelection and DataAssignmentType. Not every value survives a
 * round trip: Both becomes Datapoint and then stays Datapoint. Auto and AutoGroup both become
 * Channel. Any unlisted Type value becomes Datapoint, and any unlisted Selection value becomes
 * Both.
 */
namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    public static class EnumExtensions
    {
        public static DataAssignmentType ToType(this DataAssignmentSelection source)
        {
            switch (source)
            {
                case DataAssignmentSelection.Datapoint: return DataAssignmentType.Datapoint;
                case DataAssignmentSelection.Channel: return DataAssignmentType.Channel;
            }
            return DataAssignmentType.Both;
        }

        public static DataAssignmentSelection ToSelection(this DataAssignmentType source)
        {
            switch (source)
            {
                case DataAssignmentType.Datapoint: return DataAssignmentSelection.Datapoint;
                case DataAssignmentType.Channel: return DataAssignmentSelection.Channel;
                case DataAssignmentType.Both: return DataAssignmentSelection.Datapoint;
                case DataAssignmentType.Auto: return DataAssignmentSelection.Channel;
                case DataAssignmentType.AutoGroup: return DataAssignmentSelection.Channel;
            }
            return DataAssignmentSelection.Datapoint;
        }
    }
}
