/*
 * Validates the remote access settings of the currently opened project and adds one error message
 * for each broken rule. Nothing is checked unless remote access is active. Portal use needs a host
 * name and password, OpenVPN without the portal needs a recognizable server name, and either mode
 * needs two distinct ports in range. Every message carries the same pair of navigation requests,
 * built fresh each time, which lead to the project's remote access view.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    public class RemoteAccessValidator : ValidatorBase, IValidator
    {
        /// <summary>
        /// Installer and user ports share the inclusive range 1024 to 49151, so 1023 and 49152 fail
        /// while both ends pass.
        /// </summary>
        private const int MinInstallerPort = 1024;
        private const int MaxInstallerPort = 49151;
        
        private const int MinUserPort = 1024;
        private const int MaxUserPort = 49151;
        
        /// <summary>
        /// Static readonly, so the resource string is read once, when the type is first used.
        /// </summary>
        private static readonly string Source = Resources.Resources.SelsatiaPortalValidatorSource;
        
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly INavigationRequestCreator navigationRequestCreator;
        
        public RemoteAccessValidator(ICurrentProjectProvider currentProjectProvder, INavigationRequestCreator navigationRequestCreator)
        {
            currentProjectProvider = currentProjectProvder;
            this.navigationRequestCreator = navigationRequestCreator;
        }

        protected override void ValidateInternal()
        {
            IProjectModel projectModel = currentProjectProvider.GetCurrentOpenedProject();
            if(projectModel.IsRemoteAccessActive)
            {
                if (projectModel.UseSelsatiaPortal)
                {
                    // The two portal checks are independent, so an empty host name and an empty
                    // password give two messages.
                    if (String.IsNullOrEmpty(projectModel.PortalHostName))
                    {
                        Add(new ValidationMessage(Source, ErrorLevel.Error, Resources.Resources.SelsatiaPortalValidatorHostName, CreateNavigationRequest()));
                    }
                    if (String.IsNullOrEmpty(projectModel.PortalPassword))
                    {
                        Add(new ValidationMessage(Source, ErrorLevel.Error, Resources.Resources.SelsatiaPortalValidatorHostPassword, CreateNavigationRequest()));
                    }
                }

                // Uri.CheckHostName returns Unknown for null, empty or malformed names, while IP
                // addresses and DNS names pass.
                if (!projectModel.UseSelsatiaPortal && projectModel.UseOpenVPN && Uri.CheckHostName(projectModel.VpnServerName) == UriHostNameType.Unknown)
                {
                    Add(new ValidationMessage(Source, ErrorLevel.Error, Resources.Resources.SelsatiaPortalValidatorVpnServerName, CreateNavigationRequest()));
                }

                if (projectModel.UseSelsatiaPortal || projectModel.UseOpenVPN)
                {
                    // Text that fails to parse, such as an empty string, counts as out of range;
                    // "80" fails the minimum and "8443" passes.
                    if (!int.TryParse(projectModel.VpnInstallerPort, out var installerPort) || installerPort < MinInstallerPort || installerPort > MaxInstallerPort)
                    {
                        Add(new ValidationMessage(Source, ErrorLevel.Error, Resources.Resources.VpnInstallerPortValidator, CreateNavigationRequest()));
                    }

                    if (!int.TryParse(projectModel.VpnUserPort, out var userPort) || userPort < MinUserPort || userPort > MaxUserPort)
                    {
                        Add(new ValidationMessage(Source, ErrorLevel.Error, Resources.Resources.VpnUserPortValidator, CreateNavigationRequest()));
                    }

                    // This compares the raw strings, so two empty ports give this message as well
                    // as both parse errors, while "2000" and "02000" do not match here.
                    if (projectModel.VpnUserPort == projectModel.VpnInstallerPort)
                    {
                        Add(new ValidationMessage(Source, ErrorLevel.Error, Resources.Resources.VpnUserPortEqualsInstallerPortValidator, CreateNavigationRequest()));
                    }
                }
            }
        }
        private IEnumerable<INavigationRequest> CreateNavigationRequest()
        {
            List<INavigationRequest> navigationRequests = new List<INavigationRequest>();
            var projectId = currentProjectProvider.GetCurrentProjectId();

            // The first request opens the current project in MiddleRegion by its id; the second
            // then opens the remote access view in the same region.
            navigationRequests.Add(navigationRequestCreator.CreateNavigationRequest("OpenedProject", "MiddleRegion", projectId, null, false, null));
            navigationRequests.Add(navigationRequestCreator.CreateNavigationRequest("RemoteAccessView", "MiddleRegion", null, null, false, "ProjectCheck"));

            return navigationRequests;
        }
    }
}
