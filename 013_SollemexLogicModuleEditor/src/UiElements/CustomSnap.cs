/*
 * Wraps the diagram library's interval snapper so that snapping and grid guidelines can each be
 * switched off on their own. The Interval dependency property is copied into the inner snapper by
 * its change callback. Both query methods hand off to that snapper only when the interval is
 * non-zero and the matching flag is set. Otherwise guidelines come back empty and values are
 * returned unchanged. Both flags start true and report changes through PropertyChanged.
 */
using Selsatia.Sollemex.Universal.Mvvm;

using Mindscape.WpfDiagramming.Foundation;

using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Sollemex.LogicModule.Editor.UiElements
{
    public class CustomSnap : DependencyObject, ISnapSpecifier, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The default of 0.0 turns off both snapping and guidelines. The callback does not run for
        /// the default, so the inner snapper only receives an interval once one is set.
        /// </summary>
        public static readonly DependencyProperty IntervalProperty =
            DependencyProperty.Register("Interval", typeof(double), typeof(CustomSnap),
                                        new PropertyMetadata(0.0, OnPropChanged));

        private readonly SnapToIntervalSnapSpecifier snapper;
        private bool isGridLinesEnabled;
        private bool isSnapEnabled;

        public CustomSnap()
        {
            IsSnapEnabled = true;
            IsGridLinesEnabled = true;
            snapper = new SnapToIntervalSnapSpecifier();
        }

        public CustomSnap(double interval)
            : this()
        {
            // This runs after this() has created the snapper, so the change callback has somewhere
            // to write. For example, CustomSnap(10) leaves the inner snapper at interval 10.
            Interval = interval;
        }

        public double Interval
        {
            get
            {
                return (double)GetValue(IntervalProperty);
            }
            set
            {
                SetValue(IntervalProperty, value);
            }
        }

        public bool IsGridLinesEnabled
        {
            get
            {
                return isGridLinesEnabled;
            }
            set
            {
                this.SetProperty(ref isGridLinesEnabled, value, FirePropertyChange);
            }
        }

        public bool IsSnapEnabled
        {
            get
            {
                return isSnapEnabled;
            }
            set
            {
                this.SetProperty(ref isSnapEnabled, value, FirePropertyChange);
            }
        }

        public IEnumerable<double> GetGuidelines(double startValue, double endValue)
        {
            if (Interval.Equals(0) || !IsGridLinesEnabled)
            {
                IEnumerable<double> list = new double[0];
                return list;
            }

            return snapper.GetGuidelines(startValue, endValue);
        }

        public double GetSnappedValue(double value)
        {
            if (Interval.Equals(0) || !IsSnapEnabled)
            {
                return value;
            }

            return snapper.GetSnappedValue(value);
        }

        private static void OnPropChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var snapper = d as CustomSnap;
            if (snapper == null)
            {
                return;
            }

            // Every change other than to the same value is forwarded here, including a later reset
            // to 0, which the zero checks in the query methods then honour.
            snapper.snapper.Interval = (double)e.NewValue;
        }

        private void FirePropertyChange(string name)
        {
            if (PropertyChanged == null)
            {
                return;
            }

            PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
