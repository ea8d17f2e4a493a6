/*
 * Reports the group address display style of the current project part and falls back to two-level
 * style when none is loaded. The part is read at construction, re-read on each opened-project
 * event and cleared on closed-project events, so GetGroupAddressStyle returns whatever was cached
 * last.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Universal.Infrastructure;
using Prism.Events;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Modules.KNXDataPoint
{
    public class GroupAddressDisplayStyleProvider : BindableBase, IGroupAddressDisplayStyleProvider
    {
        private readonly ICurrentProjectProvider projectProvider;
        private IKnxProjectPartModel projectPart;

        public GroupAddressDisplayStyleProvider(ICurrentProjectProvider projectProvider, IEventAggregator eventAggregator)
        {
            this.projectProvider = projectProvider;
            GetProjectPart();
            eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(GetProjectPart);
            eventAggregator.GetEvent<ClosedProjectEvent>().Subscribe((_) => projectPart = null);
        }

        public GroupAddressStyleEnum GetGroupAddressStyle()
        {
            if (projectPart != null)
                return projectPart.GroupAddressStyle;
            return GroupAddressStyleEnum.TwoLevelStyle;
        }

        /// <summary>
        /// The optional, unused argument lets this one method act both as the constructor's initial
        /// load and as the OpenedProjectEvent subscriber.
        /// </summary>
        private void GetProjectPart(OpenProjectEventArgs ignoreTheProjectEvent = null)
        {
            projectPart = projectProvider.GetProjectPart<IKnxProjectPartModel>();
        }
    }
}
