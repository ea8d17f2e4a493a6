/*
 * Holds the data for a datapoint field: a shown value, a tooltip text and two commands, one for
 * resetting and one for selecting. It runs no logic of its own. The template that supplies the
 * reset button, the select button and the text box is expected to bind to these dependency
 * properties.
 */
using System.Windows;
using System.Windows.Input;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary> SelsatiaDatapointControl </summary>
    [TemplatePart(Name = "PART_ButtonReset", Type = typeof(SelsatiaButton))]
    [TemplatePart(Name = "PART_ButtonSelect", Type = typeof(SelsatiaButton))]
    [TemplatePart(Name = "PART_TextboxDatapoint", Type = typeof(SelsatiaTextBox))]
    public class SelsatiaDatapointControl : System.Windows.Controls.Control
    {
        /// <summary> Reset Command Property </summary>
        public static readonly DependencyProperty ResetCommandProperty =
            DependencyProperty.Register("ResetCommand", typeof(ICommand), typeof(SelsatiaDatapointControl));

        /// <summary> Select Command Property </summary>
        public static readonly DependencyProperty SelectCommandProperty =
            DependencyProperty.Register("SelectCommand", typeof(ICommand), typeof(SelsatiaDatapointControl));

        /// <summary> DpControlToolTip Property </summary>
        public static readonly DependencyProperty DpControlToolTipProperty =
            DependencyProperty.Register("DpControlToolTip", typeof(string), typeof(SelsatiaDatapointControl));

        /// <summary> DpControlContent Property </summary>
        public static readonly DependencyProperty DpControlContentProperty =
            DependencyProperty.Register("DpControlContent", typeof(string), typeof(SelsatiaDatapointControl));

        /// <summary> DpControlToolTip DP adress </summary>
        public string DpControlToolTip
        {
            // XAML and bindings call GetValue and SetValue directly rather than these wrappers, so
            // logic added to a getter or setter would be skipped; put it in a property-changed
            // callback instead.
            get { return (string)GetValue(DpControlToolTipProperty); }
            set { SetValue(DpControlToolTipProperty, value); }
        }

        /// <summary> DpControlContent shown value </summary>
        public string DpControlContent
        {
            get { return (string)GetValue(DpControlContentProperty); }
            set { SetValue(DpControlContentProperty, value); }
        }

        /// <summary> Reset command  </summary>
        public ICommand ResetCommand
        {
            // Both commands are registered without metadata, so they stay null until bound, and a
            // template binding to them then gets no command.
            get { return (ICommand)GetValue(ResetCommandProperty); }
            set { SetValue(ResetCommandProperty, value); }
        }

        /// <summary> Select command </summary>
        public ICommand SelectCommand
        {
            get { return (ICommand)GetValue(SelectCommandProperty); }
            set { SetValue(SelectCommandProperty, value); }
        }
    }
}
