using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Rules
{
    /// <summary>
    /// Shared part of the rule target view models: the target of one rule, checked when the rule is
    /// associated with it under one of the given association names.
    /// </summary>
    public abstract class RemoteAlarmRuleTargetViewModel<TModel> : ValidatableBindableBase, IRemoteAlarmRuleTargetTypedViewModel<TModel>
        where TModel : IRemoteAlarmRuleTargetModel
    {
        private static readonly Regex PhoneNumberPattern = new Regex(@"^\+?[0-9]+$");

        protected RemoteAlarmRuleTargetViewModel(TModel model, IRemoteAlarmRuleModelBase remoteAlarmRuleModel, IRemoteAlarmRuleService remoteAlarmRuleService, IEnumerable<QualifiedName> associationCollectionNames)
        {
            Model = model;
            RemoteAlarmRuleModel = remoteAlarmRuleModel;
            RemoteAlarmRuleService = remoteAlarmRuleService;
            PropertyObserverList = new List<PropertyObserver<INotifyPropertyChanged>>();
            IsEnabled = true;
            IsChecked = associationCollectionNames != null && associationCollectionNames.Any(name => remoteAlarmRuleService.GetAssociatedTargets(remoteAlarmRuleModel, name).Contains(model));
        }

        public TModel Model { get; }

        public IIdObject Id => Model.Id;

        public bool IsChecked
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        protected IRemoteAlarmRuleModelBase RemoteAlarmRuleModel { get; }

        protected IRemoteAlarmRuleService RemoteAlarmRuleService { get; }

        /// <summary>
        /// The observers that keep the view model in step with its model; they live as long as the view model.
        /// </summary>
        protected List<PropertyObserver<INotifyPropertyChanged>> PropertyObserverList { get; }

        public T GetModel<T>() where T : class => Model as T;

        public abstract bool ValidateUpdatable();

        public abstract void UpdateModel();

        /// <summary>
        /// A phone number is digits with an optional leading plus; anything else is an error on the property.
        /// </summary>
        protected void ValidatePhoneNumber(Expression<Func<string>> property, string value)
        {
            ErrorsContainer.ClearErrors(property);
            if (string.IsNullOrWhiteSpace(value) || !PhoneNumberPattern.IsMatch(value))
            {
                ErrorsContainer.SetErrors(property, new List<string> { Properties.Resources.PhoneNumberInvalid });
            }
        }
    }
}
