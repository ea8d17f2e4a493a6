using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider.Types;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Rules
{
    /// <summary>
    /// Specifies SMS target for a remote alarm rule.
    /// </summary>
    public class RemoteAlarmRuleTargetSmsModel : RemoteAlarmRuleTargetModel, IRemoteAlarmRuleTargetSmsModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteAlarmRuleTargetSmsModel"/> class.
        /// </summary>
        /// <param name="idObject">The id of the service object</param>
        public RemoteAlarmRuleTargetSmsModel(IIdObject idObject)
            : base(idObject)
        {
            // The target type is set before the reporting type because the reporting group lookup
            // depends on it.
            TargetType = RemoteAlarmTargetType.GsmSms;
            // The first reporting group offered for SMS becomes the default, so the factory must
            // return at least one group for this target type or First throws.
            ReportingType = ReportingGroupTypeFactory.GetGroupTypesForTargetType(TargetType).First();
        }

        /// <summary>
        /// Gets or sets the phone number.
        /// </summary>
        public string PhoneNumber { get; set; }
    }
}
