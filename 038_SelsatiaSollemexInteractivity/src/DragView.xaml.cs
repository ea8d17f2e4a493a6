/*
 * Code-behind for a control that shows and hides itself with two storyboards from its resources
 * when Show changes.
 */
namespace Selsatia.Sollemex.Interactivity
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    public partial class DragView : UserControl
    {
        public static readonly DependencyProperty ShowProperty =
            DependencyProperty.RegisterAttached(
                "Show",
                typeof(bool),
                typeof(DragView),
                new PropertyMetadata(false));

        private Storyboard storyboardShow;

        private Storyboard storyboardShowReverse;

        /// <summary>
        /// False while the reverse storyboard runs; Show waits for it before starting the show
        /// storyboard again.
        /// </summary>
        private bool showRevertedCompleted = true;

        /// <summary>
        /// Initializes a new instance of the DragView class.
        /// </summary>
        public DragView()
        {
            this.InitializeComponent();
            this.storyboardShow = this.FindResource("StoryboardShow") as Storyboard;
            this.storyboardShowReverse = this.FindResource("StoryboardShowReverse") as Storyboard;
            // Completion of the reverse run resets showRevertedCompleted, which the Show setter
            // checks.
            this.storyboardShowReverse.Completed += StoryboardShowReverseCompleted;
        }

        public bool Show
        {
            get => (bool)this.GetValue(ShowProperty);

            // The animation logic lives in this CLR setter, so a binding or a direct SetValue
            // changes ShowProperty without running it.
            set
            {
                this.SetValue(ShowProperty, value);

                if (value)
                {
                    // Showing starts the storyboard only from a Width of exactly 0 with no reverse
                    // run pending; otherwise only the value is stored.
                    if (this.Width.Equals(0) && this.showRevertedCompleted)
                    {
                        this.Visibility = Visibility.Visible;
                        this.storyboardShow.Begin();
                    }
                }
                else
                {
                    // The reverse storyboard runs only at exactly 177 by 34; at any other size the
                    // control collapses without animation.
                    if (this.Width.Equals(177) && this.Height.Equals(34))
                    {
                        this.showRevertedCompleted = false;

                        this.storyboardShowReverse.Begin();
                        this.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        this.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        private void StoryboardShowReverseCompleted(object sender, EventArgs e)
        {
            this.showRevertedCompleted = true;
        }
    }
}
