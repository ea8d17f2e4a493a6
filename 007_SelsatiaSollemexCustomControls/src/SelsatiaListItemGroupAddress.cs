/*
 * Provides a list row for one group address, exposing remove and save commands that its template
 * can bind. When a row loads with an empty address box, the box takes keyboard focus. Whenever
 * that box gains focus, the row becomes selected, so editing a row selects it.
 */
namespace Selsatia.Sollemex.CustomControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    [TemplatePart(Name = "PART_GroupAddressBox", Type = typeof(SelsatiaGroupaddressBox))]
    [TemplatePart(Name = "PART_RemoveButton", Type = typeof(SelsatiaButton))]
    public class SelsatiaListItemGroupAddress : ListViewItem
    {
        /// <summary>
        /// These properties are registered with this class as their owner type.
        /// </summary>
        public static readonly DependencyProperty RemoveItemCommandProperty = DependencyProperty.Register(
                                                              "RemoveItemCommand", typeof(ICommand), typeof(SelsatiaListItemGroupAddress));

        /// <summary>
        /// Like RemoveItemCommand, this is declared here for the template to bind; no code in this
        /// class invokes it.
        /// </summary>
        public static readonly DependencyProperty SaveItemCommandProperty = DependencyProperty.Register(
                                                      "SaveItemCommand", typeof(ICommand), typeof(SelsatiaListItemGroupAddress));

        public SelsatiaListItemGroupAddress()
        {
            Loaded += SelsatiaListItemGroupAddressLoaded;
        }

        public ICommand RemoveItemCommand
        {
            get { return (ICommand)GetValue(RemoveItemCommandProperty); }
            set { SetValue(RemoveItemCommandProperty, value); }
        }

        public ICommand SaveItemCommand
        {
            get { return (ICommand)GetValue(SaveItemCommandProperty); }
            set { SetValue(SaveItemCommandProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Expects PART_GroupAddressBox in the template, because the returned box is used
            // without a null check.
            GetGroupAddressBox().GotFocus += SelsatiaGroupaddressBoxGotFocus;
        }

        private void SelsatiaListItemGroupAddressLoaded(object sender, RoutedEventArgs e)
        {
            SelsatiaGroupaddressBox groupAddressBox = GetGroupAddressBox();
            // Only rows whose box is still empty take focus, which covers a newly added row
            // without pulling focus to filled rows.
            if (groupAddressBox != null && string.IsNullOrEmpty(groupAddressBox.Text))
            {
                groupAddressBox.Focus();
            }
        }

        private SelsatiaGroupaddressBox GetGroupAddressBox()
        {
            // Searches this row's own template, so each row finds its own box; the result is null
            // if the part is missing or of another type.
            return Template.FindName("PART_GroupAddressBox", this) as SelsatiaGroupaddressBox;
        }

        private void SelsatiaGroupaddressBoxGotFocus(object sender, RoutedEventArgs e)
        {
            // Selects the row in its parent list, so the list's selection follows the box being
            // edited.
            IsSelected = true;
        }
    }
}
