/*
 * Entity model for a remote alarm custom rule: a rule type, a priority, a logical name and four
 * collections of event strings. The constructor creates each collection empty, so a freshly built
 * rule exposes no null collections, though the setters let callers replace them. Its addressing
 * prefix and pre-separator group are fixed values that do not depend on any state of the instance.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Universal.Types;

using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Rules
{
    public class RemoteAlarmCustomRuleModel : EntityModelBase, IRemoteAlarmCustomRuleModel
    {
        /// <summary>
        /// The events collections start empty here; the foreign URN collection is set to an empty
        /// array and, being getter-only, cannot be replaced afterwards.
        /// </summary>
        public RemoteAlarmCustomRuleModel(IIdObject idObject)
            : base(idObject)
        {
            SelectedEvents = new DeferredEventingObservableCollection<string>();
            ArmAwayEvents = new DeferredEventingObservableCollection<string>();
            ArmToStayEvents = new DeferredEventingObservableCollection<string>();
            DisarmEvents = new DeferredEventingObservableCollection<string>();
            ForeignUrnAssociationCollection = new QualifiedName[0];
        }

        public RemoteAlarmRuleTypeEnum RemoteAlarmRuleType { get; set; }

        public int Priority { get; set; }

        public IDeferredEventingObservableCollection<string> SelectedEvents { get; set; }

        public IDeferredEventingObservableCollection<string> ArmAwayEvents { get; set; }

        public IDeferredEventingObservableCollection<string> ArmToStayEvents { get; set; }

        public IDeferredEventingObservableCollection<string> DisarmEvents { get; set; }

        public string LogicalName { get; set; }

        /// <summary>
        /// Returns the undefined-prefix constant for every instance.
        /// </summary>
        public string AddressingSchemePrefix
        {
            get
            {
                return EntityAddressingSchemeConstants.UndefinedPrefix;
            }
        }

        /// <summary>
        /// Fixed to the RemoteAlarmCustomRule group; the CMS rule subclass inherits this same
        /// group.
        /// </summary>
        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup { get { return AddressingSchemePreSeparatorGroup.RemoteAlarmCustomRule; } }

        /// <summary>
        /// Stays the empty array set in the constructor, since SetForeignUrn below does not touch
        /// it.
        /// </summary>
        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection { get; }

        /// <summary>
        /// The urn argument is not stored or used.
        /// </summary>
        public void SetForeignUrn(string urn)
        {
        }
    }
}
