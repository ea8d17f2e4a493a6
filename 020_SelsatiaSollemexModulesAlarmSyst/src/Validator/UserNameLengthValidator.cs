/*
 * Supplies the alarm-system length validator base with users. The entities are the user service's
 * Users, the checked value is each user's entity name, and the message text is a resource string.
 * Navigation to a flagged user first reuses the steps to the assistant or project start page. Only
 * when those steps do not finish the route does it append the user administration view, with the
 * user selected and focused.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Validator;

public class UserNameLengthValidator : AlarmSystemLengthValidatorBase<IUserModel>
{
    private readonly IUserService userService;

    public UserNameLengthValidator(INavigationService navigationService, IUserService userService, IDevicesCollectionProvider devicesProvider)
        : base(navigationService, devicesProvider)
    {
        this.userService = userService;
    }

    protected override string GetProperty(IUserModel serviceObject)
    {
        return serviceObject.EntityName;
    }

    protected override IEnumerable<INavigationRequest> GetNavigationSteps(IUserModel serviceObject)
    {
        // The helper fills steps and reports through its result whether they already complete the
        // route; those steps are always yielded first.
        bool isFinished = NavigationService.CreateNavigationRequestsToAssistantOrProjectStartPage(out ICollection<INavigationRequest> steps);

        foreach (var step in steps)
        {
            yield return step;
        }

        // Only an unfinished route gets the user administration step; the user's URI selects the
        // entry and its Id names the element to focus, both null when Id is null.
        if (!isFinished)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                {
                    "context", NavigationContextTags.GeneralUsers
                },
                {
                    "breadcrumbname", Sollemex.Resources.Resources.User
                },
                {
                    "UriItemToSelect", serviceObject.Id?.UriString
                },
                {
                   "UiElementToFocus", serviceObject.Id?.Id
                }
            };
            
            yield return NavigationService.CreateNavigationRequestTo(ViewNames.UserAdministrationView, parameters, navigationSource: "ProjectCheck");
        }
    }

    protected override string GetText()
    {
        return Properties.Resources.NameOfUserTruncationValidatorMessage;
    }

    /// <summary>
    /// Validates the Users collection exactly as the service exposes it.
    /// </summary>
    protected override IEnumerable<IUserModel> GetEntitiesForValidationInternal()
    {
        return userService.Users;
    }
}
