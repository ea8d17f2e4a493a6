/*
 * Checks the user name in the settings model against the length limit and reports an overlong name
 * with the user-name message. It validates exactly the one settings model injected at construction
 * and attaches no navigation steps to its findings.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Validator
{
    using Resources = Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources;
    /// <summary>
    /// Length is not overridden here, so the limit is whatever the alarm system base class
    /// supplies. That is not the keypad string limit used by the installer profile validators.
    /// </summary>
    public class MyProfileUserNameLengthValidator : AlarmSystemLengthValidatorBase<ISettingsModel>
    {
        private readonly ISettingsModel settingsModel;

        public MyProfileUserNameLengthValidator(INavigationService navigationService, IDevicesCollectionProvider deviceCollectionProvider, ISettingsModel settingsModel) 
            : base(navigationService, deviceCollectionProvider)
        {
            this.settingsModel = settingsModel;
        }
        
        protected override string GetProperty(ISettingsModel settings)
        {
            return settings.UserName;
        }

        protected override IEnumerable<INavigationRequest> GetNavigationSteps(ISettingsModel serviceObject)
        {
            yield break;
        }

        protected override string GetText()
        {
            return Resources.UserNameOfProfileTruncationValidatorMessage;
        }

        protected override IEnumerable<ISettingsModel> GetEntitiesForValidationInternal()
        {
            yield return this.settingsModel;
        }
    }
}
