/*
 * Adorner that draws watermark content over a Control through a single ContentPresenter child,
 * sized to the control and shown only while the control is visible. The adorned element must be a
 * Control, because margin, padding and size are read through a cast.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace Selsatia.Sollemex.Interactivity
{
    public class WatermarkAdorner : Adorner
    {
        private readonly ContentPresenter contentPresenter;

        public WatermarkAdorner(UIElement adornedElement,
            object watermark,
            double opacity)
            : base(adornedElement)
        {

            // Turned off so that mouse input passes through the watermark to the control below.
            this.IsHitTestVisible = false;

            contentPresenter = new ContentPresenter
            {
                Content = watermark,
                Opacity = opacity
            };

            // Offsets the content by margin plus padding: a left Margin of 2 and Padding of 3
            // place it 5 pixels in.
            contentPresenter.Margin = new Thickness(Control.Margin.Left + Control.Padding.Left, Control.Margin.Top + Control.Padding.Top, 0, 0);
            // ComboBox derives from ItemsControl but is excluded, so it keeps the top-left
            // placement used for text fields.
            if(Control is ItemsControl && !(Control is ComboBox))
            {
                contentPresenter.VerticalAlignment = VerticalAlignment.Center;
                contentPresenter.HorizontalAlignment = HorizontalAlignment.Center;

            }

            //IsVisible property of control
            var binding = new Binding("IsVisible");
            binding.Source = adornedElement;
            binding.Converter = new BooleanToVisibilityConverter();
            this.SetBinding(VisibilityProperty, binding);

        }

        protected override int VisualChildrenCount
        {
            get
            {
                return 1;
            }
        }

        private Control Control => (Control)AdornedElement;
        protected override Visual GetVisualChild(int index)
        {
            return contentPresenter;
        }

        /// <summary>
        /// Ignores the constraint and takes the control's rendered size, so the adorner covers the
        /// control exactly.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            contentPresenter.Measure(Control.RenderSize);
            return Control.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            contentPresenter.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
