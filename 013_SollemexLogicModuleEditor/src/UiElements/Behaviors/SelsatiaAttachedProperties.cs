namespace Sollemex.LogicModule.Editor.UiElements.Behaviors
{
    using System.Windows;

    /// <summary>
    /// Attached states the node behaviour sets on a node and its icons, for their styles to show: the mouse is over it,
    /// it was clicked.
    /// </summary>
    public static class SelsatiaAttachedProperties
    {
        public static readonly DependencyProperty IsMouseOverProperty =
            DependencyProperty.RegisterAttached("IsMouseOver", typeof(bool), typeof(SelsatiaAttachedProperties), new PropertyMetadata(false));

        public static readonly DependencyProperty IsClickedProperty =
            DependencyProperty.RegisterAttached("IsClicked", typeof(bool), typeof(SelsatiaAttachedProperties), new PropertyMetadata(false));

        public static bool GetIsMouseOver(DependencyObject element) => (bool)element.GetValue(IsMouseOverProperty);

        public static void SetIsMouseOver(DependencyObject element, bool value) => element.SetValue(IsMouseOverProperty, value);

        public static bool GetIsClicked(DependencyObject element) => (bool)element.GetValue(IsClickedProperty);

        public static void SetIsClicked(DependencyObject element, bool value) => element.SetValue(IsClickedProperty, value);
    }
}
