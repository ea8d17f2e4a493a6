/*
 * Colors three indicator brushes according to a usage percentage. Whenever Percentage changes, and
 * once more when the template is applied, the control runs ThresholdFunction on the percentage. It
 * then looks up the three returned resource keys as brushes for Threshold1Brush through
 * Threshold3Brush. The default function maps bands of the percentage to keys, and a null function
 * sets all three brushes to the default resource instead. The lookup is handed to Dispatch.Action
 * at ContextIdle priority, and the percentage is read inside that action rather than when the
 * change was reported.
 */
using Selsatia.Sollemex.Universal.Helper;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Selsatia.Sollemex.CustomControls
{
    public class SelsatiaMemoryIndicator: Control
    {
       public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(SelsatiaMemoryIndicator), new PropertyMetadata(null));

        /// <summary>
        /// The default brush is looked up once, when the type's static fields are initialized, and
        /// Gray is used if the resource is missing then. Later changes to application resources do
        /// not alter this default.
        /// </summary>
        public static readonly DependencyProperty Threshold1BrushProperty = DependencyProperty.Register(
            nameof(Threshold1Brush), typeof(System.Windows.Media.Brush), typeof(SelsatiaMemoryIndicator), new PropertyMetadata(
                Application.Current.TryFindResource("SelsatiaColorMemoryIndicatorThreshold1") ?? System.Windows.Media.Brushes.Gray));

        public static readonly DependencyProperty Threshold2BrushProperty = DependencyProperty.Register(
            nameof(Threshold2Brush), typeof(System.Windows.Media.Brush), typeof(SelsatiaMemoryIndicator), new PropertyMetadata(
                Application.Current.TryFindResource("SelsatiaColorMemoryIndicatorThreshold2") ?? System.Windows.Media.Brushes.Gray));

        public static readonly DependencyProperty Threshold3BrushProperty = DependencyProperty.Register(
            nameof(Threshold3Brush), typeof(System.Windows.Media.Brush), typeof(SelsatiaMemoryIndicator), new PropertyMetadata(
                Application.Current.TryFindResource("SelsatiaColorMemoryIndicatorThreshold3") ?? System.Windows.Media.Brushes.Gray));

        /// <summary>
        /// Defaults to ThresholdFunc. A replacement must return a non-null tuple whose three items
        /// are resource keys, one per brush. A key that cannot be found, or that names something
        /// other than a Brush, leaves that brush null.
        /// </summary>
        public static readonly DependencyProperty ThresholdFunctionProperty = DependencyProperty.Register(
            nameof(ThresholdFunction), typeof(Func<double, Tuple<string, string, string>>), typeof(SelsatiaMemoryIndicator),
            new PropertyMetadata((Func<double, Tuple<string, string, string>>)ThresholdFunc));

        /// <summary>
        /// NaN by default, which the default function maps to the default key for all three brushes
        /// because every comparison with NaN is false.
        /// </summary>
        public static readonly DependencyProperty PercentageProperty = DependencyProperty.Register(
            nameof(Percentage), typeof(double), typeof(SelsatiaMemoryIndicator), new PropertyMetadata(double.NaN, OnPercentageChanged));

        public double Percentage
        {
            get => (double)GetValue(PercentageProperty);
            set => SetValue(PercentageProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public System.Windows.Media.Brush Threshold1Brush
        {
            get => (System.Windows.Media.Brush)GetValue(Threshold1BrushProperty);
            set => SetValue(Threshold1BrushProperty, value);
        }

        public System.Windows.Media.Brush Threshold2Brush
        {
            get => (System.Windows.Media.Brush)GetValue(Threshold2BrushProperty);
            set => SetValue(Threshold2BrushProperty, value);
        }

        public System.Windows.Media.Brush Threshold3Brush
        {
            get => (System.Windows.Media.Brush)GetValue(Threshold3BrushProperty);
            set => SetValue(Threshold3BrushProperty, value);
        }


        public Func<double, Tuple<string, string, string>> ThresholdFunction
        {
            get => (Func<double, Tuple<string, string, string>>)GetValue(ThresholdFunctionProperty);
            set => SetValue(ThresholdFunctionProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Empty event arguments are enough because the callback reads Percentage from the
            // control, not from the arguments. This colors the brushes once the template exists
            // even if Percentage never changed.
            OnPercentageChanged(this, new DependencyPropertyChangedEventArgs());
        }

        private static void OnPercentageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is SelsatiaMemoryIndicator ctrl))
            {
                return;
            }

            var thresholdFunc = ctrl.ThresholdFunction;
            if (thresholdFunc == null)
            {
                // Without a function, all three brushes get the same default resource, searched
                // from this element upward and then in the application.
                ctrl.Threshold3Brush = ctrl.Threshold2Brush = ctrl.Threshold1Brush = ctrl.TryFindResource("SelsatiaColorMemoryIndicatorDefault") as System.Windows.Media.Brush;
                return;
            }

            Dispatch.Action(() =>
            {
                // The function is captured before dispatching, but Percentage is read inside the
                // action, so the value used is the one current when the action runs.
                var tuple = thresholdFunc(ctrl.Percentage);
                ctrl.Threshold1Brush = ctrl.TryFindResource(tuple.Item1) as System.Windows.Media.Brush;
                ctrl.Threshold2Brush = ctrl.TryFindResource(tuple.Item2) as System.Windows.Media.Brush;
                ctrl.Threshold3Brush = ctrl.TryFindResource(tuple.Item3) as System.Windows.Media.Brush;
            }, DispatcherPriority.ContextIdle, true);
        }

        /// <summary>
        /// Maps a percentage to three resource keys, lighting more brushes as usage rises. For
        /// example, 50 gives Threshold1 then two defaults, 85 gives Threshold2, Threshold2,
        /// default, and 100 or more gives Threshold3 for all three. Zero, negatives and NaN fall
        /// through to the default key for every brush.
        /// </summary>
        private static Tuple<string, string, string> ThresholdFunc(double percentage)
        {
            if (percentage > 0 && percentage < 70)
            {
                return new Tuple<string, string, string>("SelsatiaColorMemoryIndicatorThreshold1", "SelsatiaColorMemoryIndicatorDefault", "SelsatiaColorMemoryIndicatorDefault");
            }
            else if (percentage >= 70 && percentage < 100)
            {
                return new Tuple<string, string, string>("SelsatiaColorMemoryIndicatorThreshold2", "SelsatiaColorMemoryIndicatorThreshold2", "SelsatiaColorMemoryIndicatorDefault");
            }
            else if (percentage >= 100)
            {
                return new Tuple<string, string, string>("SelsatiaColorMemoryIndicatorThreshold3", "SelsatiaColorMemoryIndicatorThreshold3", "SelsatiaColorMemoryIndicatorThreshold3");
            }
            return new Tuple<string, string, string>("SelsatiaColorMemoryIndicatorDefault", "SelsatiaColorMemoryIndicatorDefault", "SelsatiaColorMemoryIndicatorDefault");
        }
    }
}
