/*
 * Extends the standard slider with two features: translating the value shown in the drag tooltip,
 * and placing a zero-point marker along the track. While the thumb is dragged, the tooltip text is
 * parsed as an integer and replaced by the result of AutoToolTipTranslatorFunc. Slider keeps that
 * tooltip in a private field, so it is read through reflection. After the template is applied, the
 * first Loaded event positions the PART_ZeroPoint grid at the pixel matching ZeroPoint.
 */
namespace Selsatia.Sollemex.CustomControls
{
    using System;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    public class SelsatiaIndexedSlider : Slider
    {
        /// <summary>
        /// Cache for the slider's internal drag tooltip, filled by the AutoToolTip getter.
        /// </summary>
        private ToolTip autoToolTip;

        /// <summary>
        /// NaN by default, which means no zero-point marker is positioned.
        /// </summary>
        public static readonly DependencyProperty ZeroPointProperty =
           DependencyProperty.Register("ZeroPoint", typeof(double), typeof(SelsatiaIndexedSlider), new PropertyMetadata(double.NaN));

        /// <summary>
        /// Maps the integer from the drag tooltip to the text shown instead; null leaves the
        /// tooltip unchanged.
        /// </summary>
        public static readonly DependencyProperty AutoToolTipTranslatorFuncProperty =
            DependencyProperty.Register(
                "AutoToolTipTranslatorFunc",
                typeof(Func<int, string>),
                typeof(SelsatiaIndexedSlider),
                new PropertyMetadata(null));

        public Func<int, string> AutoToolTipTranslatorFunc
        {
            get { return (Func<int, string>)GetValue(AutoToolTipTranslatorFuncProperty); }
            set { SetValue(AutoToolTipTranslatorFuncProperty, value); }
        }

        public double ZeroPoint
        {
            get { return (double)GetValue(ZeroPointProperty); }
            set { SetValue(ZeroPointProperty, value); }
        }

        /// <summary>
        /// Reads Slider's private "_autoToolTip" field by reflection. The value is cached only once
        /// the field holds a ToolTip, so the lookup repeats on each access until then.
        /// </summary>
        private ToolTip AutoToolTip
        {
            get
            {
                if (this.autoToolTip == null)
                {
                    var autoToolTipField = typeof(Slider).GetField("_autoToolTip", BindingFlags.NonPublic | BindingFlags.Instance);
                    this.autoToolTip = autoToolTipField.GetValue(this) as ToolTip;
                }

                return this.autoToolTip;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The handler removes itself when it runs, so the zero point is positioned once per
            // subscription.
            Loaded += OnLoaded;
        }

        protected override void OnThumbDragDelta(DragDeltaEventArgs e)
        {
            base.OnThumbDragDelta(e);
            // Runs after the base call, so the tooltip already shows the new value when it is
            // replaced.
            this.FormatAutoToolTipContent();
        }

        protected override void OnThumbDragStarted(DragStartedEventArgs e)
        {
            base.OnThumbDragStarted(e);
            this.FormatAutoToolTipContent();
        }

        private void FormatAutoToolTipContent()
        {
            int value;
            // Only text that parses as an integer is translated; decimal text such as "3.5" stays
            // as shown.
            if (this.AutoToolTipTranslatorFunc != null && this.AutoToolTip != null && int.TryParse(this.AutoToolTip.Content as string, out value))
            {
                this.AutoToolTip.Content = this.AutoToolTipTranslatorFunc.Invoke(value);
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            Loaded -= OnLoaded;

            Recalculate();
        }

        private void Recalculate()
        {
            // Equals is used because it treats NaN as equal to NaN, which == does not.
            if (ZeroPoint.Equals(double.NaN))
            {
                return;
            }

            var track = GetTemplateChild("PART_Track") as Track;
            if (track == null)
            {
                return;
            }

            var zeroPointGrid = GetTemplateChild("PART_ZeroPoint") as Grid;
            if (zeroPointGrid == null)
            {
                return;
            }

            // reduce the range about half size of the thumb on each side
            double halfThumbWidth = track.Thumb.ActualWidth / 2;
            // The usable track runs from half a thumb to width minus half a thumb. Example: width
            // 200, thumb 20, range 0–10, ZeroPoint 5 gives (180 / 10) * 5 + 10 = 100.
            double zeroPointX = ((ActualWidth - (halfThumbWidth * 2)) / (Maximum - Minimum)) * (ZeroPoint - Minimum) + halfThumbWidth;
            // The pixel value is truncated and shifted left by one, so 100 gives a left margin of
            // 99.
            zeroPointGrid.Margin = new Thickness((int)zeroPointX - 1, 0, 0, 0);
        }
    }
}
