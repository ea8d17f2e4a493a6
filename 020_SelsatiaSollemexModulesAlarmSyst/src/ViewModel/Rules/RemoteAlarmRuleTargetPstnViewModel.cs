/*
 * Keeps editable copies of a PSTN remote alarm rule target's values, validates phone numbers as
 * they change and writes accepted values back to the model. The constructor copies the model's
 * values through the property setters and registers observers, so later model changes go through
 * the same setters and validation as user edits. ValidateUpdatable reports whether any edited
 * value differs from the model, and UpdateModel copies the differing values that have no errors
 * and then calls the rule service once. The routine call time is held as a DateTime here and
 * converted with DateTimeSpanConverter whenever it is read from or compared with the model.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Rules
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
    using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Universal.Mvvm;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    ///     defines a viewModel of type RemoteAlarmRuleTargetPstn
    /// </summary>
    public class RemoteAlarmRuleTargetPstnViewModel : RemoteAlarmRuleTargetViewModel<IRemoteAlarmRuleTargetPstnModel>
                                                      , IRemoteAlarmRuleTargetPstnViewModel
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="RemoteAlarmRuleTargetPstnViewModel" /> class.
        /// </summary>
        /// <param name="model">model to wrap</param>
        /// <param name="remoteAlarmRuleModel">Model</param>
        /// <param name="remoteAlarmRuleService"></param>
        /// <param name="propertyObserverFactory"></param>
        /// <param name="associationCollectionNames"></param>
        public RemoteAlarmRuleTargetPstnViewModel(
            IRemoteAlarmRuleTargetPstnModel model,
            IRemoteAlarmRuleModelBase remoteAlarmRuleModel,
            IRemoteAlarmRuleService remoteAlarmRuleService,
            IPropertyObserverFactory propertyObserverFactory,
            IEnumerable<QualifiedName> associationCollectionNames)
            : base(model, remoteAlarmRuleModel, remoteAlarmRuleService, associationCollectionNames)
        {
            // The values go through the setters, so the phone numbers are validated at once.
            // AlternativePhoneNumberActive is set before AlternativePhoneNumber so that the
            // number's setter already knows whether to validate it.
            this.ReportingType = model.ReportingType;
            this.PhoneNumber = model.PhoneNumber;
            this.AlternativePhoneNumberActive = model.AlternativePhoneNumberActive;
            this.AlternativePhoneNumber = model.AlternativePhoneNumber;
            this.RoutineCallInterval = model.RoutineCallInterval;
            this.RoutineCallTime = DateTimeSpanConverter.ConvertToDateTime(model.RoutineCallTime);

            // Each observer routes a later change of one model property into this view model. The
            // reporting type observer uses the base target interface's property name, while the
            // others use the PSTN interface.
            this.PropertyObserverList.Add(
                propertyObserverFactory
                    .Create((INotifyPropertyChanged)model,
                        nameof(IRemoteAlarmRuleTargetModel.ReportingType),
                        this.HandleReportingTypeChanged));

            this.PropertyObserverList.Add(
                propertyObserverFactory
                    .Create((INotifyPropertyChanged)model,
                        nameof(IRemoteAlarmRuleTargetPstnModel.PhoneNumber),
                        this.HandlePhoneNumberChanged));
            // A change of the active flag refreshes both the flag and the alternative number,
            // because the flag decides whether that number is validated.
            this.PropertyObserverList.Add(
                propertyObserverFactory
                    .Create((INotifyPropertyChanged)model,
                        nameof(IRemoteAlarmRuleTargetPstnModel.AlternativePhoneNumberActive),
                        this.HandleAlternativePhoneNumberActiveChanged));
            this.PropertyObserverList.Add(
                propertyObserverFactory
                    .Create((INotifyPropertyChanged)model,
                        nameof(IRemoteAlarmRuleTargetPstnModel.AlternativePhoneNumber),
                        this.HandleAlternativePhoneNumberChanged));
            // The interval and time observers read the captured model directly instead of casting
            // the notifying object.
            this.PropertyObserverList.Add(
                propertyObserverFactory
                    .Create((INotifyPropertyChanged)model,
                        nameof(IRemoteAlarmRuleTargetPstnModel.RoutineCallInterval),
                        _ => this.RoutineCallInterval = model.RoutineCallInterval));
            // The model's time value is converted back to a DateTime so the view keeps binding to
            // a DateTime.
            this.PropertyObserverList.Add(
                propertyObserverFactory
                    .Create((INotifyPropertyChanged)model,
                        nameof(IRemoteAlarmRuleTargetPstnModel.RoutineCallTime),
                        _ => this.RoutineCallTime = DateTimeSpanConverter.ConvertToDateTime(model.RoutineCallTime)));
        }

        /// <inheritdoc />
        public ReportingGroupType ReportingType
        {
            get => this.Get<ReportingGroupType>();
            set => this.Set(value);
        }

        /// <inheritdoc />
        public IEnumerable<ReportingGroupType> ReportingTypes => this.Model.ReportingTypes;

        /// <inheritdoc />
        public string PhoneNumber
        {
            get => this.Get<string>();
            set
            {
                // Validation runs on the incoming value before it is stored. The value is stored
                // even when it fails, so the error stays beside it and UpdateModel later skips it.
                this.ValidatePhoneNumber(() => this.PhoneNumber, value);
                this.Set(value);
            }
        }

        /// <inheritdoc />
        public bool AlternativePhoneNumberActive
        {
            get => this.Get<bool>();
            set
            {
                this.Set(value);
                // After the flag is stored, the alternative number is either revalidated or
                // cleared of errors to match the new state.
                this.DeActivateAlternativePhonenumber(value);
            }
        }

        /// <inheritdoc />
        public string AlternativePhoneNumber
        {
            get => this.Get<string>();
            set
            {
                // While the alternative number is inactive, any value is stored without
                // validation.
                if (this.AlternativePhoneNumberActive)
                {
                    this.ValidatePhoneNumber(() => this.AlternativePhoneNumber, value);
                }

                this.Set(value);
            }
        }

        /// <inheritdoc />
        public RoutineCallIntervalType RoutineCallInterval
        {
            get => this.Get<RoutineCallIntervalType>();
            set
            {
                this.Set(value);
                // RoutineCallTimeVisible is derived from the interval and has no storage of its
                // own, so its change has to be raised here.
                this.RaisePropertyChanged(() => this.RoutineCallTimeVisible);
            }
        }

        /// <inheritdoc />
        public DateTime RoutineCallTime
        {
            get => this.Get<DateTime>();
            set => this.Set(value);
        }

        /// <inheritdoc />
        public bool RoutineCallTimeVisible => this.RoutineCallInterval.Equals(RoutineCallIntervalType.Every24Hours) ||
                                              this.RoutineCallInterval.Equals(RoutineCallIntervalType.Every3Days);

        /// <inheritdoc />
        public override bool ValidateUpdatable()
        {
            // The nested checks return true at the first property that differs from the model and
            // has no errors. For example, a valid new PhoneNumber fails the second condition and
            // reaches the final return true. If every checked property is unchanged or in error,
            // the result depends on the interval and then on the converted time.
            IRemoteAlarmRuleTargetPstnModel model = this.Model;
            if (this.ReportingType == model.ReportingType ||
                this.ErrorsContainer.GetErrors(() => this.ReportingType).Any())
            {
                if (this.PhoneNumber == model.PhoneNumber ||
                    this.ErrorsContainer.GetErrors(() => this.PhoneNumber).Any())
                {
                    if (this.AlternativePhoneNumberActive == model.AlternativePhoneNumberActive ||
                        this.ErrorsContainer.GetErrors(() => this.AlternativePhoneNumberActive).Any())
                    {
                        if (this.AlternativePhoneNumber == model.AlternativePhoneNumber ||
                            this.ErrorsContainer.GetErrors(() => this.AlternativePhoneNumber).Any())
                        {
                            // Interval and time have no error check, so any difference in them
                            // makes the target updatable.
                            if (this.RoutineCallInterval == model.RoutineCallInterval)
                            {
                                return DateTimeSpanConverter.ConvertToTimeSpan(this.RoutineCallTime) != model.RoutineCallTime;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <inheritdoc />
        public override void UpdateModel()
        {
            // The flag collects changes from all properties, so the service is called at most once
            // per update.
            bool changed = false;
            IRemoteAlarmRuleTargetPstnModel model = this.Model;
            if (this.ReportingType != model.ReportingType)
            {
                if (!this.ErrorsContainer.GetErrors(() => this.ReportingType).Any())
                {
                    model.ReportingType = this.ReportingType;
                    changed = true;
                }
            }

            if (this.PhoneNumber != model.PhoneNumber)
            {
                if (!this.ErrorsContainer.GetErrors(() => this.PhoneNumber).Any())
                {
                    model.PhoneNumber = this.PhoneNumber;
                    changed = true;
                }
            }

            // The active flag is copied before the alternative number is considered.
            if (this.AlternativePhoneNumberActive != model.AlternativePhoneNumberActive)
            {
                if (!this.ErrorsContainer.GetErrors(() => this.AlternativePhoneNumberActive).Any())
                {
                    model.AlternativePhoneNumberActive = this.AlternativePhoneNumberActive;
                    changed = true;
                }
            }

            // The alternative number is copied only while the view model's flag is on. A number
            // edited while inactive stays here and does not reach the model.
            if (this.AlternativePhoneNumberActive)
            {
                if (this.AlternativePhoneNumber != model.AlternativePhoneNumber)
                {
                    if (!this.ErrorsContainer.GetErrors(() => this.AlternativePhoneNumber).Any())
                    {
                        model.AlternativePhoneNumber = this.AlternativePhoneNumber;
                        changed = true;
                    }
                }
            }

            if (this.RoutineCallInterval != model.RoutineCallInterval)
            {
                model.RoutineCallInterval = this.RoutineCallInterval;
                changed = true;
            }

            // The view model's DateTime is converted for comparison, so only the part that
            // survives the conversion counts as a change.
            if (DateTimeSpanConverter.ConvertToTimeSpan(this.RoutineCallTime) != model.RoutineCallTime)
            {
                model.RoutineCallTime = DateTimeSpanConverter.ConvertToTimeSpan(this.RoutineCallTime);
                changed = true;
            }

            if (changed)
            {
                // The service receives the model after all accepted values have been copied into
                // it.
                this.RemoteAlarmRuleService.UpdateRuleTarget(model);
            }
        }

        private void HandlePhoneNumberChanged(INotifyPropertyChanged obj)
        {
            // A null sender is ignored. A sender of any other type would make the cast throw.
            var model = (IRemoteAlarmRuleTargetPstnModel)obj;
            if (model != null)
            {
                this.PhoneNumber = model.PhoneNumber;
            }
        }

        private void HandleAlternativePhoneNumberActiveChanged(INotifyPropertyChanged obj)
        {
            var model = (IRemoteAlarmRuleTargetPstnModel)obj;
            if (model != null)
            {
                // The number is refreshed before the flag, so the flag setter's revalidation
                // checks the new number and not the old one.
                this.AlternativePhoneNumber = model.AlternativePhoneNumber;
                this.AlternativePhoneNumberActive = model.AlternativePhoneNumberActive;
            }
        }

        private void HandleAlternativePhoneNumberChanged(INotifyPropertyChanged obj)
        {
            var model = (IRemoteAlarmRuleTargetPstnModel)obj;
            if (model != null)
            {
                this.AlternativePhoneNumber = model.AlternativePhoneNumber;
            }
        }

        private void HandleReportingTypeChanged(INotifyPropertyChanged obj)
        {
            var model = (IRemoteAlarmRuleTargetPstnModel)obj;
            if (model != null)
            {
                this.ReportingType = model.ReportingType;
            }
        }

        /// <summary>
        /// Switching the alternative number on validates its current value. Switching it off clears
        /// its errors so they no longer block ValidateUpdatable or UpdateModel.
        /// </summary>
        private void DeActivateAlternativePhonenumber(bool active)
        {
            if (active)
            {
                this.ValidatePhoneNumber(() => this.AlternativePhoneNumber, this.AlternativePhoneNumber);
            }
            else
            {
                this.ErrorsContainer.ClearErrors(() => this.AlternativePhoneNumber);
            }

            // A change is raised for the alternative number so bindings re-read it together with
            // its new validation state.
            this.RaisePropertyChanged(() => this.AlternativePhoneNumber);
        }
    }
}
