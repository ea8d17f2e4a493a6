namespace Selsatia.Sollemex.CustomControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Created a List box item to bind singel elements with commands.
    /// </summary>
    public class SelsatiaListBoxItem : ListBoxItem
    {
        /// <summary>
        /// The ListBox this item belongs to, kept so templates can bind the item's commands to the
        /// list.
        /// </summary>
        public static readonly DependencyProperty ParentContainerProperty;
        static SelsatiaListBoxItem()
        {
            ParentContainerProperty = DependencyProperty.Register("ParentContainer", typeof(ListBox), typeof(SelsatiaListBoxItem));
            // Points the default style lookup at this type so it uses its own theme style instead
            // of ListBoxItem's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SelsatiaListBoxItem), new FrameworkPropertyMetadata(typeof(SelsatiaListBoxItem)));
        }

        /// <summary>
        ///  Gets or sets a reference to the parent list box.
        /// </summary>
        /// <value>
        /// The parent control.
        /// </value>
        public ListBox ParentContainer
        {
            get
            {
                return (ListBox)GetValue(ParentContainerProperty);
            }

            set
            {
                SetValue(ParentContainerProperty, value);
            }
        }
    }
}
