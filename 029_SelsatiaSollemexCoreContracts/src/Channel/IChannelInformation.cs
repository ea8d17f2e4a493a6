/*
 * Gathers a channel's naming, type, enabled and visible state, sort order, indices, field
 * handling, slot, icon and parameter dependencies as settable properties, so one object can be
 * filled and read as a single record.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Converter;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    public interface IChannelInformation
    {
        string Name { get; set; }
        string TypeUrn { get; set; }
        string LogicalName { get; set; }
        bool Enabled { get; set; }
        bool Visible { get; set; }
        int UiSortIndex { get; set; }
        int ObjectId { get; set; }
        int Index { get; set; }
        string FieldType { get; set; }
        string FieldHandlerName { get; set; }
        string SmartIndex { get; set; }
        /// <summary>
        /// Nullable, so a channel may carry no default icon; unlike IFunctionModel.DefaultIcon this
        /// is an int.
        /// </summary>
        int? DefaultIcon { get; set; }
        IEnumerable<IParameterDependency> Dependencies { get; set; }
        string SlotId { get; set; }
    }
}
