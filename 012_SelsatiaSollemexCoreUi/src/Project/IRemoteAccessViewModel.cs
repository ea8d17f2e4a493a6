/*
 * Remote access settings view model. Each editable text setting has its own save command and its
 * own validator delegate: portal host name, VPN server name, installer and user ports, and portal
 * password. The VPN mode is chosen through SelectedVpnType from the VpnTypes enum, and
 * VpnTypesFromEnum supplies the choices as an untyped Array. The model, help text and hyperlink
 * flag are all settable, and validation reset and data refresh are separate calls.
 */
using System;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    public interface IRemoteAccessViewModel
    {
        ICommand SavePortalHostNameCommand { get;}

        ICommand SaveVpnServerNameCommand { get; }

        ICommand SaveVpnInstallerPortCommand { get; }

        ICommand SaveVpnUserPortCommand { get; }

        ICommand SavePortalPasswordCommand { get; }

        ICommand ShowPortal { get; }

        ICommand ShowPortalSDA { get; }

        /// <summary>
        /// Both ports are typed as strings rather than numbers, so any numeric check has to happen
        /// in their error delegates.
        /// </summary>
        string VpnUserPort { get; set; }

        string VpnInstallerPort { get; set; }

        string PortalPassword { get; set; }

        string PortalHostName { get; set; }

        /// <summary>
        /// Each validator maps the entered text to an error message string.
        /// </summary>
        Func<string, string> GetHostNameError { get; }

        Func<string, string> GetPortalPasswordError { get; }

        Func<string, string> GetVpnInstallerPortError { get; }

        Func<string, string> GetVpnUserPortError { get; }

        Func<string, string> GetVpnServerNameError { get; }

        VpnTypes SelectedVpnType { get; set; }        

        Array VpnTypesFromEnum { get; }

        IProjectModel Model { get; set; }

        ICommand ChangeSelectedRemoteAccessCommand { get; }

        string HelpText { get; set; }

        bool HyperLinkSet { get; set; }

        string VpnServerName { get; set; }

        void ResetValidationErrors();

        void RefreshViewModelData();
    }
}
