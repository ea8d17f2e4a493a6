using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider.Types;
using System.Linq;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Rules
{
    /// <summary>
    /// Specifies telephon-target for remote alarms.
    /// </summary>
    public class RemoteAlarmRuleTargetVoiceModel : RemoteAlarmRuleTargetModel, IRemoteAlarmRuleTargetVoiceModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteAlarmRuleTargetVoiceModel"/> class.
        /// </summary>
        /// <param name="idObject">The id of the service object</param>
        public RemoteAlarmRuleTargetVoiceModel(IIdObject idObject)
            : base(idObject)
        {
            // The target type must be assigned first, since the default reporting group below is
            // looked up from it.
            TargetType = RemoteAlarmTargetType.GsmVoice;
            // Takes the first reporting group offered for telephone targets as the default; an
            // empty result makes First throw.
            ReportingType = ReportingGroupTypeFactory.GetGroupTypesForTargetType(TargetType).First();
            // Voice targets start out requiring acknowledgement, unlike SMS targets, which have no
            // such setting.
            AcknowlegeRequired = true;
        }

        /// <summary>
        /// Gets or sets the phone number.
        /// </summary>
        /// <value>
        /// The phone number.
        /// </value>
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [alternativ phone active].
        /// </summary>
        /// <value>
        /// <c>true</c> if [alternativ phone active]; otherwise, <c>false</c>.
        /// </value>
        public bool AlternativPhoneActive { get; set; }

        /// <summary>
        /// Gets or sets the alternativ phone number.
        /// </summary>
        /// <value>
        /// The alternativ phone number.
        /// </value>
        public string AlternativPhoneNumber { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [acknowlege required].
        /// </summary>
        /// <value>
        /// <c>true</c> if [acknowlege required]; otherwise, <c>false</c>.
        /// </value>
        public bool AcknowlegeRequired { get; set; }
    }
}
