using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Rules
{
    /// <summary>
    /// A CMS rule's IP network target: the receiving centre's address, the reporting protocol, the encryption key and
    /// the routine call. Edits are checked and written to the model only when they are valid.
    /// </summary>
    public class RemoteAlarmRuleTargetIpViewModel : RemoteAlarmRuleTargetViewModel<IRemoteAlarmRuleTargetIpModel>, IRemoteAlarmRuleTargetIpViewModel
    {
        public RemoteAlarmRuleTargetIpViewModel(IRemoteAlarmRuleTargetIpModel model, IRemoteAlarmRuleModelBase remoteAlarmRuleModel, IRemoteAlarmRuleService remoteAlarmRuleService, IPropertyObserverFactory propertyObserverFactory, IEnumerable<QualifiedName> associationCollectionNames)
            : base(model, remoteAlarmRuleModel, remoteAlarmRuleService, associationCollectionNames)
        {
            ReadModel();
            PropertyObserverList.Add(propertyObserverFactory.Create<INotifyPropertyChanged>(model, nameof(IRemoteAlarmRuleTargetIpModel.IpAddress), _ => ReadModel()));
        }

        public ReportingGroupType ReportingType { get => Get<ReportingGroupType>(); set => Set(value); }

        public IEnumerable<ReportingGroupType> ReportingTypes => Model.ReportingTypes;

        public string IpAddress
        {
            get => Get<string>();
            set
            {
                Set(value);
                IsIpValid = ValidateIpAddress(() => IpAddress, value);
            }
        }

        public bool IsIpValid { get => Get<bool>(); set => Set(value); }

        public string Port => Model.Port;

        public string AlternativePort => Model.AlternativePort;

        public bool AlternativeIpAddressActive
        {
            get => Get<bool>();
            set
            {
                Set(value);
                if (value)
                {
                    ValidateIpAddress(() => AlternativeIpAddress, AlternativeIpAddress);
                }
                else
                {
                    ErrorsContainer.ClearErrors(() => AlternativeIpAddress);
                }
            }
        }

        public string AlternativeIpAddress
        {
            get => Get<string>();
            set
            {
                Set(value);
                if (AlternativeIpAddressActive)
                {
                    ValidateIpAddress(() => AlternativeIpAddress, value);
                }
            }
        }

        public bool CrypticalKeyActive { get => Get<bool>(); set => Set(value); }

        public string CrypticalKey { get => Get<string>(); set => Set(value); }

        public RoutineCallIntervalType RoutineCallInterval
        {
            get => Get<RoutineCallIntervalType>();
            set
            {
                Set(value);
                RaisePropertyChanged(nameof(RoutineCallTimeVisible));
            }
        }

        public DateTime RoutineCallTime { get => Get<DateTime>(); set => Set(value); }

        /// <summary>
        /// The time of day matters only for the intervals of a day or more.
        /// </summary>
        public bool RoutineCallTimeVisible => RoutineCallInterval == RoutineCallIntervalType.Every24Hours || RoutineCallInterval == RoutineCallIntervalType.Every3Days;

        public override bool ValidateUpdatable()
        {
            return !HasErrors && (ReportingType != Model.ReportingType || IpAddress != Model.IpAddress
                   || AlternativeIpAddressActive != Model.AlternativeIpAddressActive || AlternativeIpAddress != Model.AlternativeIpAddress
                   || CrypticalKeyActive != Model.CrypticalKeyActive || CrypticalKey != Model.CrypticalKey
                   || RoutineCallInterval != Model.RoutineCallInterval || DateTimeSpanConverter.ConvertToTimeSpan(RoutineCallTime) != Model.RoutineCallTime);
        }

        public override void UpdateModel()
        {
            if (!ValidateUpdatable())
            {
                return;
            }

            Model.ReportingType = ReportingType;
            Model.IpAddress = IpAddress;
            Model.AlternativeIpAddressActive = AlternativeIpAddressActive;
            if (AlternativeIpAddressActive)
            {
                Model.AlternativeIpAddress = AlternativeIpAddress;
            }

            Model.CrypticalKeyActive = CrypticalKeyActive;
            Model.CrypticalKey = CrypticalKey;
            Model.RoutineCallInterval = RoutineCallInterval;
            Model.RoutineCallTime = DateTimeSpanConverter.ConvertToTimeSpan(RoutineCallTime);
            RemoteAlarmRuleService.UpdateRuleTarget(Model);
        }

        private void ReadModel()
        {
            ReportingType = Model.ReportingType;
            IpAddress = Model.IpAddress;
            AlternativeIpAddress = Model.AlternativeIpAddress;
            AlternativeIpAddressActive = Model.AlternativeIpAddressActive;
            CrypticalKeyActive = Model.CrypticalKeyActive;
            CrypticalKey = Model.CrypticalKey;
            RoutineCallInterval = Model.RoutineCallInterval;
            RoutineCallTime = DateTimeSpanConverter.ConvertToDateTime(Model.RoutineCallTime);
        }

        /// <summary>
        /// An IPv4 address in dotted form; anything else is an error on the property.
        /// </summary>
        private bool ValidateIpAddress(System.Linq.Expressions.Expression<Func<string>> property, string value)
        {
            ErrorsContainer.ClearErrors(property);
            var valid = value != null && value.Split('.').Length == 4 && IPAddress.TryParse(value, out _);
            if (!valid)
            {
                ErrorsContainer.SetErrors(property, new List<string> { Properties.Resources.IpAddressInvalid });
            }

            return valid;
        }
    }
}
