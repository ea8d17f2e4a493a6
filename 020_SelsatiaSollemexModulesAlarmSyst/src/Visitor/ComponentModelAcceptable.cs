/*
 * Lets a visitor walk a set of components in their given order. Each component is visited right
 * before the channels the component service returns for it.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Universal.Extensions;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Modules.AlarmSystem.Visitor
{
    public class ComponentModelAcceptable
    {
        private readonly IEnumerable<IComponentModel> components;
        private readonly IComponentService componentService;

        public ComponentModelAcceptable(IEnumerable<IComponentModel> components, IComponentService componentService)
        {
            this.components = components;
            this.componentService = componentService;
        }

        public void Accept(IVisitor visitor)
        {
            // The components are enumerated only when Accept runs, and again on every call, so a
            // lazy sequence is re-evaluated each time.
            components.ForEach(c =>
            {
                visitor.Visit(c);
                IEnumerable<IChannelModel> channels = componentService.GetChannels(c);
                channels.ForEach(visitor.Visit);
            });
        }
    }
}
