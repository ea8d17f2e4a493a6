/*
 * A control for an input port that exposes an integer Index dependency property with a default of
 * 0. Its automation peer is a SelsatiaGenericAutomationPeer created with false as the second
 * argument.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Selsatia.Sollemex.CustomControls;

namespace Sollemex.LogicModule.Editor.UiElements
{
    public class PortInputShape : Control
    {
        /// <summary>
        /// A plain registration with no change callback.
        /// </summary>
        public static readonly DependencyProperty IndexProperty = DependencyProperty.Register(
            "Index",
            typeof(int),
            typeof(PortInputShape),
            new PropertyMetadata(0));

        public int Index
        {
            get
            {
                return (int)GetValue(IndexProperty);
            }
            set
            {
                SetValue(IndexProperty, value);
            }
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new SelsatiaGenericAutomationPeer(this, false);
        }
    }
}
