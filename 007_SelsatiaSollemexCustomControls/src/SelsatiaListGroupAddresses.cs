/*
 * Lists group addresses, giving each item an editable row that is focused and selected. Rows are
 * SelsatiaListItemGroupAddress containers. The list exposes add, remove and save commands plus an
 * add string for templates to bind. A handler on the template's PART_AddButton scrolls the list to
 * its end after a click.
 */
namespace Selsatia.Sollemex.CustomControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Selsatia.Sollemex.Interactivity;

    [TemplatePart(Name = "PART_AddButton", Type = typeof(SelsatiaButton))]
    public class SelsatiaListGroupAddresses : ListView
    {
        public static readonly DependencyProperty AddCommandProperty = DependencyProperty.Register(
            "AddCommand", typeof(ICommand), typeof(SelsatiaListGroupAddresses));

        public static readonly DependencyProperty RemoveCommandProperty = DependencyProperty.Register(
           "RemoveCommand", typeof(ICommand), typeof(SelsatiaListGroupAddresses));

        public static readonly DependencyProperty AddStringProperty = DependencyProperty.Register(
           "AddString", typeof(string), typeof(SelsatiaListGroupAddresses), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty SaveCommandProperty = DependencyProperty.Register(
           "SaveCommand", typeof(ICommand), typeof(SelsatiaListGroupAddresses));

        public ICommand SaveCommand
        {
            get { return (ICommand)GetValue(SaveCommandProperty); }
            set { SetValue(SaveCommandProperty, value); }
        }

        public ICommand AddCommand
        {
            get { return (ICommand)GetValue(AddCommandProperty); }
            set { SetValue(AddCommandProperty, value); }
        }

        public ICommand RemoveCommand
        {
            get { return (ICommand)GetValue(RemoveCommandProperty); }
            set { SetValue(RemoveCommandProperty, value); }
        }

        public string AddString
        {
            get { return (string)GetValue(AddStringProperty); }
            set { SetValue(AddStringProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // If the template has no element named PART_AddButton, or it is not a Button, no
            // scroll handler is attached.
            Button buttonAdd = Template.FindName("PART_AddButton", this) as Button;
            if (buttonAdd != null)
            {
                buttonAdd.Click += ButtonAddClick;
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Each data item is wrapped in a group-address row, so that row's template and focus
            // behaviour apply.
            return new SelsatiaListItemGroupAddress();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Items that are already rows are shown directly instead of being wrapped again.
            return item is SelsatiaListItemGroupAddress;
        }

        /// <summary>
        /// The empty body skips the base clean-up, so a container keeps its content and bindings
        /// when its item is removed.
        /// </summary>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
        }

        private void ButtonAddClick(object sender, RoutedEventArgs e)
        {
            // With an empty list this passes -1.
            ScrollIntoView(Items.Count - 1);
            // Scrolls the first ScrollViewer found in the visual tree. If there is none, only the
            // ScrollIntoView call takes effect.
            ScrollViewer scrollViewer = UiHelper.GetVisualChild<ScrollViewer>(this);
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToBottom();
            }
        }
    }
}
