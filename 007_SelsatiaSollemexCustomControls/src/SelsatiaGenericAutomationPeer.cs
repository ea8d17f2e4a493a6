/*
 * Supplies a UI Automation peer for any UIElement. It names the element, gives a fixed clickable
 * point and, on request, exposes the peers of the element's visual descendants as its own
 * children.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>Generic AutomationPeer, can be used for every UIElement to overwrite the standard AutomationPeers of WPF/Telerik in order to avoid GhostControls</summary>
    public class SelsatiaGenericAutomationPeer : UIElementAutomationPeer
    {
        private readonly bool traverseChildren;

        /// <summary>
        /// C'tor
        /// </summary>
        public SelsatiaGenericAutomationPeer(UIElement owner, bool traverseChildren = false)
            : base(owner)
        {
            this.traverseChildren = traverseChildren;
        }
        
        /// <summary>Get all children</summary>
        protected override List<AutomationPeer> GetChildrenCore()
        {
            var peers = base.GetChildrenCore();
            if (traverseChildren)
            {
                // The base list can be null, so an empty list is created before descendant peers
                // are appended.
                peers = peers ?? new List<AutomationPeer>();
                peers.AddRange(GetChildPeers(Owner));
            }

            return peers;
        }

        /// <summary>Gets the point where the element can be clicked.</summary>
        protected override Point GetClickablePointCore()
        {
            // Five pixels in from the owner's top-left corner, converted to screen coordinates;
            // PointToScreen needs the owner connected to a presentation source.
            return Owner.PointToScreen(new Point(5, 5));
        }

        /// <summary>Gets the name of the Owner.</summary>
        protected override string GetNameCore()
        {
            var control = Owner as Control;

            // Controls report their Name, which may be empty; other elements report their full
            // type name, e.g. "System.Windows.Controls.TextBlock".
            return control == null ? Owner.GetType().ToString() : control.Name;
        }

        private List<AutomationPeer> GetChildPeers(UIElement element)
        {
            var peers = new List<AutomationPeer>();

            // Depth-first: a child that has a peer is added and its subtree is left to that peer;
            // a child without one is skipped, and its own children are searched in its place.
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                if (VisualTreeHelper.GetChild(element, i) is UIElement child)
                {
                    var peer = UIElementAutomationPeer.CreatePeerForElement(child);
                    if (peer != null)
                    {
                        peers.Add(peer);
                    }
                    else
                    {
                        peers.AddRange(GetChildPeers(child));
                    }
                }
            }

            return peers;
        }
    }
}
