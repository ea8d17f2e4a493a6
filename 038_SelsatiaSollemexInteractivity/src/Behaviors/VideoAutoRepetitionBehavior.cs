/*
 * Restarts a MediaElement from near its beginning each time its media ends, by seeking to one
 * millisecond on MediaEnded.
 */
namespace Selsatia.Sollemex.Interactivity.Behaviors
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interactivity;

    public class VideoAutoRepetitionBehavior : Behavior<MediaElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.MediaEnded += this.OnMediaEnded;
        }

        protected override void OnDetaching()
        {
            this.AssociatedObject.MediaEnded -= this.OnMediaEnded;
            base.OnDetaching();
        }

        private void OnMediaEnded(object sender, RoutedEventArgs e)
        {
            if (sender is MediaElement mediaElement)
            {
                // The position is set to 1 millisecond rather than zero. Only a seek is made here;
                // no play call is issued.
                mediaElement.Position = TimeSpan.FromMilliseconds(1);
            }
        }
    }
}
