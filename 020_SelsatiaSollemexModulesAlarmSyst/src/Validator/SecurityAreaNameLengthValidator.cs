/*
 * Supplies the alarm-system length validator base with security areas. The entities come from the
 * security area service's zones, and the checked value is each area's entity name. The message
 * text is a resource string. Navigation leads from the project start page through the alarm
 * container to the area in the security configuration view.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Validator;

public class SecurityAreaNameLengthValidator : AlarmSystemLengthValidatorBase<ISecurityAreaModel>
{
    private readonly ISecurityAreaService securityAreaService;

    public SecurityAreaNameLengthValidator(INavigationService navigationService, ISecurityAreaService securityAreaService, IDevicesCollectionProvider deviceCollectionProvider)
        : base(navigationService, deviceCollectionProvider)
    {
        this.securityAreaService = securityAreaService;
    }

    protected override string GetProperty(ISecurityAreaModel serviceObject)
    {
        return serviceObject.EntityName;
    }

    /// <summary>
    /// The three steps are yielded in this order; a missing Id puts a null URI into the selection
    /// parameter instead of throwing.
    /// </summary>
    protected override IEnumerable<INavigationRequest> GetNavigationSteps(ISecurityAreaModel serviceObject)
    {
        yield return NavigationService.CreateNavigationRequestToProjectStartPage();
        
        Dictionary<string, string> parameters = new Dictionary<string, string> { { "context", NavigationContextTags.Alarm } };

        yield return NavigationService.CreateNavigationRequestTo("AlarmSystemContainer", parameters);
        
        yield return NavigationService.CreateNavigationRequestTo("ConfigureSecurityView", new Dictionary<string, string>
        {
            {"UriItemToSelect", serviceObject.Id?.UriString }
        }, navigationSource: "ProjectCheck");
    }

    protected override string GetText()
    {
        return Properties.Resources.NameSecurityAreaTruncationValidatorMessage;
    }

    /// <summary>
    /// Entities are the zones the service returns as ISecurityAreaModel.
    /// </summary>
    protected override IEnumerable<ISecurityAreaModel> GetEntitiesForValidationInternal()
    {
        return securityAreaService.GetAllZones<ISecurityAreaModel>();
    }
}
