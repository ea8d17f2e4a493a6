/*
 * Turns connection states into display text and provides named predicates that group states by
 * meaning. The localizer returns the raw enum name when the ShowAllDeviceStates feature toggle is
 * on. Otherwise it looks up a resource string, stores it in a shared static property and returns
 * it. The predicates are static delegate properties, so callers can pass them around as functions,
 * for example as filters.
 */
using System;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Resources;
using System.Diagnostics.CodeAnalysis;

namespace Selsatia.Sollemex.Core.Contracts.GdsApi
{
    public static class ConnectionStateLocalizer
    {
        /// <summary>
        /// Shared by all callers and overwritten on each localized call; it keeps its previous
        /// value when the feature toggle returns early.
        /// </summary>
        public static string LocalizedState { get; set; }

        public static string Localize(ConnectionState state)
        {
            // With the toggle on, every state shows its enum name.
            if (FeatureToggle.Instance[nameof(FeatureTogglesKeys.ShowAllDeviceStates)]) return state.ToString();

            switch (state)
            {
                // WaitingForDevice and Configuring share the busy text, and PreCommissioning and
                // CommissioningDownload share the commissioning text.
                case ConnectionState.WaitingForDevice:
                    LocalizedState = Resources.Resources.ConnectionStateBusy;
                    break;
                case ConnectionState.FirmwareUpdate:
                    LocalizedState = Resources.Resources.ConnectionFirmwareUpdate;
                    break;
                case ConnectionState.PreCommissioning:
                    LocalizedState = Resources.Resources.ConnectionStateCommissioning;
                    break;
                case ConnectionState.CommissioningDownload:
                    LocalizedState = Resources.Resources.ConnectionStateCommissioning;
                    break;
                case ConnectionState.ConnectionEstablished:
                    LocalizedState = Resources.Resources.ConnectionStateConnectionEstablished;
                    break;
                case ConnectionState.Offline:
                    LocalizedState = Resources.Resources.ConnectionStateOffline;
                    break;
                case ConnectionState.UnAuthorized:
                    LocalizedState = Resources.Resources.ConnectionStateUnAuthorized;
                    break;
                case ConnectionState.Configuring:
                    LocalizedState = Resources.Resources.ConnectionStateBusy;
                    break;
                // Discovered shows its own label.
                case ConnectionState.Discovered:
                    LocalizedState = Resources.Resources.ConnectionStateDiscovered;
                    break;
                // States without a resource fall back to their enum name.
                default:
                    LocalizedState = state.ToString();
                    break;
            }

            // Returns the value just stored, so the return value and the static property agree
            // after each call that passes the toggle check.
            return LocalizedState;
        }
    }

    public static class DeviceConnectionStateSemantic
    {
        /// <summary>
        /// Each predicate tests Equals against one or more states. They are properties rather than
        /// methods, which is why the naming rule is suppressed.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Benennungsstile", Justification = "This is a function")]
        public static Func<ConnectionState, bool> GetIsOffline { get; }
            = s => s.Equals(ConnectionState.Offline);

        [SuppressMessage("Style", "IDE1006:Benennungsstile", Justification = "This is a function")]
        public static Func<ConnectionState, bool> GetIsUnauthorized { get; }
            = s => s.Equals(ConnectionState.UnAuthorized);

        [SuppressMessage("Style", "IDE1006:Benennungsstile", Justification = "This is a function")]
        public static Func<ConnectionState, bool> GetIsPreCommissioning { get; }
            = s => s.Equals(ConnectionState.PreCommissioning);

        [SuppressMessage("Style", "IDE1006:Benennungsstile", Justification = "This is a function")]
        public static Func<ConnectionState, bool> GetIsCommissioning { get; }
            = s => s.Equals(ConnectionState.CommissioningDownload);

        /// <summary>
        /// True for the established connection and every active phase: commissioning download,
        /// configuring, firmware update and pre-commissioning. False for offline, unauthorized,
        /// waiting and discovered.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Benennungsstile", Justification = "This is a function")]
        public static Func<ConnectionState, bool> GetIsReadable { get; }
            = s => s.Equals(ConnectionState.ConnectionEstablished) ||
                   s.Equals(ConnectionState.CommissioningDownload) ||
                   s.Equals(ConnectionState.Configuring) ||
                   s.Equals(ConnectionState.FirmwareUpdate) ||
                   s.Equals(ConnectionState.PreCommissioning);

        /// <summary>
        /// True only for ConnectionEstablished, a narrower test than GetIsReadable.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Benennungsstile", Justification = "This is a function")]
        public static Func<ConnectionState, bool> GetIsConnected { get; }
            = s => s.Equals(ConnectionState.ConnectionEstablished);
        
        [SuppressMessage("Style", "IDE1006:Benennungsstile", Justification = "This is a function")]
        public static Func<ConnectionState, bool> GetIsConfiguring { get; }
            = s => s.Equals(ConnectionState.Configuring);

        [SuppressMessage("Style", "IDE1006:Benennungsstile", Justification = "This is a function")]
        public static Func<ConnectionState, bool> GetIsWaiting { get; }
            = s => s.Equals(ConnectionState.WaitingForDevice);
        
        /// <summary>
        /// Unlike GetIsConnected, this also returns true for UnAuthorized.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Benennungsstile", Justification = "This is a function")]
        public static Func<ConnectionState, bool> GetIsGdsConnectionAvailable { get; }
            = s => s.Equals(ConnectionState.ConnectionEstablished) || s.Equals(ConnectionState.UnAuthorized);
    }
}
