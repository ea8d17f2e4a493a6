/*
 * Enumerates the ways data can be selected for assignment, as stored in
 * IChannelviewModel.AssignmentSelection.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Converter;

namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    /// <summary>
    /// Values run 0 to 8 in declaration order, so reordering members changes their numbers.
    /// </summary>
    [TypeConverter(typeof(DefaultEnumTypeConverter<DataAssignmentSelection>))]
    public enum DataAssignmentSelection
    {
        Datapoint,
        Channel,
        Scene,
        List,
        Single,
        Custom,
        Automatic,
        FirstConnection,
        SelectiveMultiple
    }
}
