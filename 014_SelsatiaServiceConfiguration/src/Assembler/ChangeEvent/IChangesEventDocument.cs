/*
 * Holds the timestamp, optional source and events that ChangesEventDocumentSerializer writes into
 * one ChangesEvent XML element.
 */
using System;
using System.Collections.Generic;
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Dto.Association;
using Selsatia.Service.Configuration.Event.Args;

namespace Selsatia.Service.Configuration.Assembler.ChangeEvent
{
    public interface IChangesEventDocument
    {
        DateTime RecentTimestamp { get; set; }
        /// <summary>
        /// When null, the serializer leaves the source attribute from its previous call unchanged.
        /// </summary>
        EventSource? Source { get; set; }
        IEnumerable<ResourceChangedEventArgs> Events { get; set; }
    }
}
