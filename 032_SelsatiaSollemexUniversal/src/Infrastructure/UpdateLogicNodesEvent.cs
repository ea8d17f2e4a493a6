/*
 * Prism composite event type with an untyped object payload, so subscribers must cast whatever
 * they receive.
 */
using System;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace Selsatia.Sollemex.Universal.Infrastructure
{
    public class UpdateLogicNodesEvent : CompositePresentationEvent<Object>
    {
    }
}
