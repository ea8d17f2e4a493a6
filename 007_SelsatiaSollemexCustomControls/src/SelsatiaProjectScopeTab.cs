/*
 * Extends SelsatiaToggleButton with two dependency properties, a tab name and a DrawingBrush. Each
 * wrapper only forwards to GetValue and SetValue.
 */
namespace Selsatia.Sollemex.CustomControls
{
    using System.Windows.Controls;
    using System.Windows;
    using System.Windows.Media;
    public class SelsatiaProjectScopeTab : SelsatiaToggleButton
    {

        /// <summary>
        /// With no metadata it defaults to null, and a plain binding is one-way.
        /// </summary>
        public static readonly DependencyProperty TabNameProperty = DependencyProperty.Register("TabName", typeof(string), typeof(SelsatiaProjectScopeTab));
        public string TabName
        {
            get
            {
                return (string)this.GetValue(TabNameProperty);
            }
            set
            {
                this.SetValue(TabNameProperty, value);
            }
        }

        /// <summary>
        /// This also defaults to null; readers get no drawing until a brush is assigned.
        /// </summary>
        public static readonly DependencyProperty TabRectProperty = DependencyProperty.Register("TabRect", typeof(DrawingBrush), typeof(SelsatiaProjectScopeTab));
        public DrawingBrush TabRect
        {
            get
            {
                return (DrawingBrush)this.GetValue(TabRectProperty);
            }
            set
            {
                this.SetValue(TabRectProperty, value);
            }
        }
    }
}
