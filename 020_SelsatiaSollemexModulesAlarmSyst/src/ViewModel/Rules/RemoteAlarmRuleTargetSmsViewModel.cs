using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Rules
{
    /// <summary>
    /// A rule's SMS target: the phone number the control unit texts.
    /// </summary>
    public class RemoteAlarmRuleTargetSmsViewModel : RemoteAlarmRuleTargetViewModel<IRemoteAlarmRuleTargetSmsModel>, IRemoteAlarmRuleTargetSmsViewModel
    {
        public RemoteAlarmRuleTargetSmsViewModel(IRemoteAlarmRuleTargetSmsModel model, IRemoteAlarmRuleModelBase remoteAlarmRuleModel, IRemoteAlarmRuleService remoteAlarmRuleService, IPropertyObserverFactory propertyObserverFactory, IEnumerable<QualifiedName> associationCollectionNames)
            : base(model, remoteAlarmRuleModel, remoteAlarmRuleService, associationCollectionNames)
        {
            PhoneNumber = model.PhoneNumber;
            PropertyObserverList.Add(propertyObserverFactory.Create<INotifyPropertyChanged>(model, nameof(IRemoteAlarmRuleTargetSmsModel.PhoneNumber), _ => PhoneNumber = model.PhoneNumber));
        }

        public string PhoneNumber
        {
            get => Get<string>();
            set
            {
                ValidatePhoneNumber(() => PhoneNumber, value);
                Set(value);
            }
        }

        public override bool ValidateUpdatable() => PhoneNumber != Model.PhoneNumber && !ErrorsContainer.GetErrors(() => PhoneNumber).Any();

        public override void UpdateModel()
        {
            if (ValidateUpdatable())
            {
                Model.PhoneNumber = PhoneNumber;
                RemoteAlarmRuleService.UpdateRuleTarget(Model);
            }
        }
    }
}
