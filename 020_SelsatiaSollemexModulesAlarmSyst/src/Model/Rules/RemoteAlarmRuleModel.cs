using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Rules
{
    /// <summary>
    /// The model for remote alarm rules.
    /// </summary>
    public class RemoteAlarmRuleModel : EntityModelBase, IRemoteAlarmRuleModel
    {
        /// <summary>
        /// Ctor of <see cref="RemoteAlarmRuleModel"/>.
        /// </summary>
        /// <param name="idObject">
        /// The id object of the remote alarm rule.
        /// </param>
        public RemoteAlarmRuleModel(Universal.Interfaces.IIdObject idObject)
            : base(idObject)
        {
            // The list starts empty so a new rule can be serialized before any events are chosen.
            this.SelectedEvents = new List<string>();
        }

        /// <summary>
        /// Gets or sets the type of the remote alarm rule.
        /// </summary>
        public RemoteAlarmRuleTypeEnum RemoteAlarmRuleType { get; set; }

        /// <summary>
        /// Priority is stored and read back as a plain integer, and no range is enforced here.
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// Parsing replaces this list with a new one rather than filling the existing instance.
        /// </summary>
        public IList<string> SelectedEvents { get; set; }
    }
}
