/*
 * Enumerates the kinds of data assignment a channel supports, as held in
 * IChannelviewModel.AssignmentType.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Converter;

namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    /// <summary>
    /// Values run 0 to 12 in declaration order; text conversion goes through
    /// DefaultEnumTypeConverter.
    /// </summary>
    [TypeConverter(typeof(DefaultEnumTypeConverter<DataAssignmentType>))]
    public enum DataAssignmentType
    {
        Datapoint,
        Channel,
        Both,
        Auto,
        AutoGroup,
        Manual,
        AutoWired,
        NotAssigned,
        ExclusivelyThisDevice,
        Scene,
        KnxUserProgram,
        Multiple,
        Feature
    }
}
