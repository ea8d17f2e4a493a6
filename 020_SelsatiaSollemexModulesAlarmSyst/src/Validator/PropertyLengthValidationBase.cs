/*
 * Generic length check that measures a property and builds the messages. Each entity from
 * GetEntitiesForValidation gets one validation message if its property exceeds Length once
 * normalized and UTF-8 encoded. Subclasses choose the entities, the property, the limit, the
 * severity, the reason text and the navigation steps.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Validator
{
    using Resources = Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources;
    public abstract class PropertyLengthValidationBase<TModel> : ValidatorBase, IValidator
    {
        protected PropertyLengthValidationBase(INavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        protected abstract int Length { get; }
        protected abstract ErrorLevel ErrorLevel { get; }
        protected abstract string Reason { get; }
        protected INavigationService NavigationService { get; private set; }
        protected abstract string GetProperty(TModel serviceObject);
        protected abstract IEnumerable<INavigationRequest> GetNavigationSteps(TModel serviceObject);
        protected abstract string GetText();
        protected abstract IEnumerable<TModel> GetEntitiesForValidation();

        protected override void ValidateInternal()
        {
            foreach (var serviceObject in GetEntitiesForValidation().Where(IsNotValid))
            {
                var validationMessage = GetValidationMessage(serviceObject);
                Add(validationMessage);
            }
        }

        protected ValidationMessage GetValidationMessage(TModel serviceObject)
        {
            var navigationRequests = new List<INavigationRequest> ();
            // Copying into a list enumerates the steps at once, so any repository an iterator
            // opens is released before the message is stored.
            navigationRequests.AddRange(GetNavigationSteps(serviceObject));
            var message = new ValidationMessage(Reason, ErrorLevel, GetTextInternal(serviceObject), navigationRequests);
            return message;
        }

        private string GetTextInternal(TModel model)
        {
            try
            {
                // If the localized format throws for any reason, the fallback builds an English
                // message that also states the limit.
                return string.Format(Resources.StringTruncationValidatorMessage, GetText(), GetProperty((model)));
            }
            catch
            {
                return string.Format("The value of {0} will be truncated to {1} characters: '{2}'", GetText(), Length, GetProperty((model)));
            }
        }

        private bool IsNotValid(TModel arg)
        {
            if (arg != null)
            {
                var valueOfProperty = GetProperty(arg);
                if (valueOfProperty != null && !string.IsNullOrEmpty(valueOfProperty))
                    {
                    // Length is measured in UTF-8 bytes after compatibility normalization, not in
                    // characters. For example, with Length 6, "Müller" has 6 characters but 7
                    // bytes because ü takes two, so it is flagged. A ligature such as U+FB01
                    // becomes the two letters "fi" before counting.
                    var sizeOfProperty = Encoding.UTF8.GetBytes(valueOfProperty.Normalize(NormalizationForm.FormKC)).Length;
                
                    return !string.IsNullOrEmpty(valueOfProperty) && Length < sizeOfProperty;
                }                
            }
            // Null models and null or empty values are never reported.
            return false;
        }
    }
}
