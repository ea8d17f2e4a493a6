/*
 * Makes a TextBlock alternate between PrimaryText and AlternateText on a repeating System.Timers
 * timer. Each tick is marshalled to the dispatcher before the text is touched. Setting either text
 * through its property shows that text at once and restarts the timer, so a full interval passes
 * before the next switch.
 */
namespace Selsatia.Sollemex.Interactivity.Behaviors
{
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interactivity;
    using Timer = System.Timers.Timer;

    public class SwitchTextBehavior : Behavior<TextBlock>
    {
        /// <summary>
        /// Recreated on every restart. StopTimer stops and disposes the previous instance before a
        /// new one is made.
        /// </summary>
        private Timer timer;

        public static readonly DependencyProperty AlternateTextProperty =
            DependencyProperty.Register("AlternateText", typeof(string), typeof(SwitchTextBehavior));

        public string AlternateText
        {
            get { return (string)GetValue(AlternateTextProperty); }
            // Only this CLR setter restarts the timer. Data binding and direct SetValue calls
            // bypass it and change only the stored value.
            set
            {
                this.SetValue(AlternateTextProperty, value);
                this.TextChanged(this.AlternateText);
            }
        }

        public static readonly DependencyProperty PrimaryTextProperty =
            DependencyProperty.Register("PrimaryText", typeof(string), typeof(SwitchTextBehavior));

        public string PrimaryText
        {
            get { return (string)GetValue(PrimaryTextProperty); }
            set
            {
                this.SetValue(PrimaryTextProperty, value);
                this.TextChanged(this.PrimaryText);
            }
        }

        /// <summary>
        /// Read each time the timer is created. It must be positive by then, because the Timer
        /// constructor rejects zero or less.
        /// </summary>
        public int IntervalInMilliseconds { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();
            // PrimaryText is shown first, so the first tick switches to AlternateText.
            this.AssociatedObject.Text = this.PrimaryText;
            this.InitTimer();
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.StopTimer();
        }

        private void InitTimer()
        {
            this.timer = new Timer(this.IntervalInMilliseconds);
            this.timer.AutoReset = true;
            this.timer.Elapsed += this.TimerElapsed;
            this.timer.Start();
        }

        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed is raised on a thread-pool thread, so the switch is queued onto the
            // behavior's dispatcher rather than touching the TextBlock directly.
            this.Dispatcher.BeginInvoke(new System.Action(this.SwitchTexts));
        }

        private void SwitchTexts()
        {
            if (this.AssociatedObject == null)
            {
                return;
            }

            // Any text other than PrimaryText, including text changed from outside, switches back
            // to PrimaryText; otherwise AlternateText is shown.
            if (this.AssociatedObject.Text != this.PrimaryText)
            {
                this.AssociatedObject.Text = this.PrimaryText;
            }
            else
            {
               this.AssociatedObject.Text = this.AlternateText;
            }
        }

        private void TextChanged(string newText)
        {
            this.StopTimer();
            // When not attached, the timer stays stopped; OnAttached starts it later.
            if (this.AssociatedObject == null)
            {
                return;
            }

            this.AssociatedObject.Text = newText;
            this.InitTimer();
        }

        private void StopTimer()
        {
            // The null-conditional calls cover the case where InitTimer has never run.
            this.timer?.Stop();
            this.timer?.Dispose();
        }
    }
}
