/*
 * Edits the voice target of a remote alarm rule. It keeps working copies of the phone number, the
 * alternative number, the alternative-active flag and the acknowledge flag, and validates the
 * numbers as they are set. Property observers copy model changes back into these copies through
 * the same setters. ValidateUpdatable reports whether any copy differs from the model without a
 * validation error. UpdateModel writes such copies into the model and sends the model to the rule
 * service once. The alternative number is validated while the flag is on, and it is only written
 * back while the flag is on.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Rules;

public class RemoteAlarmRuleTargetVoiceViewModel : RemoteAlarmRuleTargetViewModel<IRemoteAlarmRuleTargetVoiceModel>, IRemoteAlarmRuleTargetVoiceViewModel
{
    public RemoteAlarmRuleTargetVoiceViewModel(IRemoteAlarmRuleTargetVoiceModel model, IRemoteAlarmRuleModelBase remoteAlarmRuleModel, IRemoteAlarmRuleService remoteAlarmRuleService, IPropertyObserverFactory propertyObserverFactory, IEnumerable<QualifiedName> associationCollectionNames)
        : base(model, remoteAlarmRuleModel, remoteAlarmRuleService, associationCollectionNames)
    {
        this.PhoneNumber = model.PhoneNumber;
        // This runs while the flag has not been assigned yet. The flag is set on the next line,
        // and when it is true its setter validates the stored alternative number, so the number is
        // still checked.
        this.AlternativPhoneNumber = model.AlternativPhoneNumber;
        this.AlternativPhoneActive = model.AlternativPhoneActive;
        this.AcknowlegeRequired = model.AcknowlegeRequired;

        // Each observer watches one model property by name. Its handler pushes the model's new
        // value through the matching setter, so the value is validated again.
        this.PropertyObserverList.Add(propertyObserverFactory.Create<INotifyPropertyChanged>(model, PropertyNameResolver.GetPropertyName(() => model.PhoneNumber), this.HandlePhoneNumberChanged));
        this.PropertyObserverList.Add(propertyObserverFactory.Create<INotifyPropertyChanged>(model, PropertyNameResolver.GetPropertyName(() => model.AlternativPhoneActive), this.HandleAlternativePhoneActiveChanged));
        this.PropertyObserverList.Add(propertyObserverFactory.Create<INotifyPropertyChanged>(model, PropertyNameResolver.GetPropertyName(() => model.AlternativPhoneNumber), this.HandleAlternativePhoneNumberChanged));
        this.PropertyObserverList.Add(propertyObserverFactory.Create<INotifyPropertyChanged>(model, PropertyNameResolver.GetPropertyName(() => model.AcknowlegeRequired), this.HandleAcknowledgeRequiredChanged));
    }

    public string PhoneNumber
    {
        get
        {
            return this.Get<string>();
        }

        set
        {
            // Validation runs before storing, and the value is stored even if it is invalid. The
            // error entry then keeps ValidateUpdatable and UpdateModel from using that field.
            this.ValidatePhoneNumber(() => this.PhoneNumber, value);
            this.Set(value);
        }
    }

    public bool AlternativPhoneActive
    {
        get
        {
            return this.Get<bool>();
        }

        set
        {
            this.Set(value);
            // After the flag is stored, the helper either validates the alternative number or
            // clears its errors. It then raises a change for that number so the view refreshes its
            // error display.
            this.DeActivateAlternativePhonenumber(value);
        }
    }

    public string AlternativPhoneNumber
    {
        get
        {
            return this.Get<string>();
        }

        set
        {
            // An inactive alternative number is not validated. Its errors were cleared when the
            // flag was turned off.
            if (this.AlternativPhoneActive)
            {
                this.ValidatePhoneNumber(() => this.AlternativPhoneNumber, value);
            }

            this.Set(value);
        }
    }

    public bool AcknowlegeRequired
    {
        get
        {
            return this.Get<bool>();
        }

        set
        {
            this.Set(value);
        }
    }

    public override bool ValidateUpdatable()
    {
        var model = this.Model;

        // Example: if only PhoneNumber changed and it has an error, the result is false. If only
        // AcknowlegeRequired flipped, the result is true.
        return (PhoneNumber != model.PhoneNumber && !this.ErrorsContainer.GetErrors(() => PhoneNumber).Any())
            || this.AlternativPhoneActive != model.AlternativPhoneActive
                || (AlternativPhoneNumber != model.AlternativPhoneNumber && !this.ErrorsContainer.GetErrors(() => AlternativPhoneNumber).Any())
                    || this.AcknowlegeRequired != model.AcknowlegeRequired;
    }

    public override void UpdateModel()
    {
        var changed = false;
        var model = this.Model;

        // Each field is compared and written on its own, so a valid field is saved even when
        // another field has errors.
        if (this.PhoneNumber != model.PhoneNumber && !this.ErrorsContainer.GetErrors(() => this.PhoneNumber).Any())
        {
            model.PhoneNumber = this.PhoneNumber;
            changed = true;
        }

        if (this.AlternativPhoneActive != model.AlternativPhoneActive)
        {
            model.AlternativPhoneActive = this.AlternativPhoneActive;
            changed = true;
        }

        // While the flag is off, an edited alternative number stays in the view model and is not
        // written to the model.
        if (this.AlternativPhoneActive && this.AlternativPhoneNumber != model.AlternativPhoneNumber
            && !this.ErrorsContainer.GetErrors(() => this.AlternativPhoneNumber).Any())
        {
            model.AlternativPhoneNumber = this.AlternativPhoneNumber;
            changed = true;
        }

        if (this.AcknowlegeRequired != model.AcknowlegeRequired)
        {
            model.AcknowlegeRequired = this.AcknowlegeRequired;
            changed = true;
        }

        // The service is called once, and only when at least one field was written.
        if (changed)
        {
#pragma warning disable CA2012
            this.RemoteAlarmRuleService.UpdateRuleTarget(model);
#pragma warning restore CA2012
        }
    }

    /// <summary>
    /// True validates the current alternative number again. False removes its errors, so an
    /// inactive number shows no error.
    /// </summary>
    private void DeActivateAlternativePhonenumber(bool active)
    {
        if (active)
        {
            this.ValidatePhoneNumber(() => this.AlternativPhoneNumber, this.AlternativPhoneNumber);
        }
        else
        {
            this.ErrorsContainer.ClearErrors(() => this.AlternativPhoneNumber);
        }
        this.RaisePropertyChanged(() => this.AlternativPhoneNumber);
    }

    private void HandlePhoneNumberChanged(INotifyPropertyChanged obj)
    {
        // Notifications from senders that are not a voice target model are ignored.
        if (obj is IRemoteAlarmRuleTargetVoiceModel model)
        {
            this.PhoneNumber = model.PhoneNumber;
        }
    }

    private void HandleAlternativePhoneActiveChanged(INotifyPropertyChanged obj)
    {
        if (obj is IRemoteAlarmRuleTargetVoiceModel model)
        {
            // The number is copied before the flag. When the flag then turns on,
            // DeActivateAlternativePhonenumber validates the model's number and not the old one.
            this.AlternativPhoneNumber = model.AlternativPhoneNumber;
            this.AlternativPhoneActive = model.AlternativPhoneActive;
        }
    }

    private void HandleAlternativePhoneNumberChanged(INotifyPropertyChanged obj)
    {
        if (obj is IRemoteAlarmRuleTargetVoiceModel model)
        {
            this.AlternativPhoneNumber = model.AlternativPhoneNumber;
        }
    }

    private void HandleAcknowledgeRequiredChanged(INotifyPropertyChanged obj)
    {
        if (obj is IRemoteAlarmRuleTargetVoiceModel model)
        {
            this.AcknowlegeRequired = model.AcknowlegeRequired;
        }
    }
}
