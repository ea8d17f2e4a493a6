/*
 * Checks the current alarm-system project part against a VdS rule: when VdS conformity is switched
 * on, each zone with pet immunity is reported as an error. Validate rebuilds Messages on every
 * call and returns false if any such zone exists. Every change to Messages goes through
 * Dispatch.Action with the dispatcher. Each message carries a sequence of navigation requests that
 * leads to the security configuration view.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Modules.AlarmSystem
{
    public class VdsHomeValidator : IValidator
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly INavigationRequestCreator navigationRequestCreator;
        private readonly IAlarmSystemProjectPartService alarmSystemProjectPartService;
        private readonly ISecurityAreaService securityAreaService;

        public VdsHomeValidator(ICurrentProjectProvider projectProvider,
                                    INavigationRequestCreator requestCreator,
                                    IAlarmSystemProjectPartService alarmSystemProjectPartService,
                                    ISecurityAreaService securityAreaService)
        {
            currentProjectProvider = projectProvider;
            navigationRequestCreator = requestCreator;
            this.alarmSystemProjectPartService = alarmSystemProjectPartService;
            this.securityAreaService = securityAreaService;
            Messages = new ObservableCollection<ValidationMessage>();
        }

        public ObservableCollection<ValidationMessage> Messages
        {
            get;
            private set;
        }

        public bool Validate()
        {
            // The explicit cast throws if the project part is not an IAlarmSystemProjectPartModel,
            // and a null project part fails when VdsConformity is read.
            var alarmSystem = (IAlarmSystemProjectPartModel)alarmSystemProjectPartService.ProjectPart;

            var result = true;
            // The clear runs before the conformity check, so messages from an earlier run are
            // dropped even when the check is skipped and true is returned.
            Dispatch.Action(() => this.Messages.Clear(), DispatcherPriority.Normal, true);
            if (!alarmSystem.VdsConformity)
            {
                return true;
            }

            // Where is lazy, so the zones are fetched and filtered only as the loop runs; two
            // pet-immune zones give two messages and a false result.
            var zonesWithPetImmunity = securityAreaService.GetAllZones<ISecurityAreaModel>().Where(securityArea => securityArea.PetImmunity);
            foreach (var securityArea in zonesWithPetImmunity)
            {
                // The lambda captures the loop variable, and since C# 5 each iteration has its own
                // copy, so every message names its own zone.
                Dispatch.Action(() =>
                {
                    Messages.Add(new ValidationMessage(Resources.vdsHomeValidatorErrorSource,
                        ErrorLevel.Error,
                        string.Format(Resources.petAlarmValidatorMessage, securityArea.EntityName),
                        CreateNavigationRequest("ConfigureSecurityView")));
                }, DispatcherPriority.Normal, true);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// The iterator builds the requests only when the sequence is enumerated, in this order:
        /// opened project, alarm system container, then the given view, all in MiddleRegion.
        /// </summary>
        private IEnumerable<INavigationRequest> CreateNavigationRequest(string viewName)
        {
            yield return navigationRequestCreator.CreateNavigationRequest(
                "OpenedProject", "MiddleRegion", currentProjectProvider.GetCurrentProjectId());
            yield return navigationRequestCreator.CreateNavigationRequest(
                "AlarmSystemContainer", "MiddleRegion");
            yield return navigationRequestCreator.CreateNavigationRequest(viewName, "MiddleRegion");
        }
    }
}
