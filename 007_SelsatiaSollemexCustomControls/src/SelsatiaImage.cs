using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    ///     Class to create an image control, for using with image databinding and error handling.
    /// </summary>
    public class SelsatiaImage : Control
    {
        /// <summary>
        ///     Initializes static members of the <see cref="SelsatiaImage" /> class.
        /// </summary>
        static SelsatiaImage()
        {
            // Without this override the control has no template and the image and fallback text
            // never show.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SelsatiaImage),
                new FrameworkPropertyMetadata(typeof(SelsatiaImage)));
        }

        /// <summary>The dependency property for ImagePath.</summary>
        public static readonly DependencyProperty ImagePathProperty =
            DependencyProperty.Register(
                "ImagePath",
                typeof(string),
                typeof(SelsatiaImage),
                new PropertyMetadata(null, OnPathChanged));

        /// <summary>The dependency property for Error.</summary>
        public static readonly DependencyProperty ErrorProperty =
            DependencyProperty.Register(
                "Error",
                typeof(bool),
                typeof(SelsatiaImage),
                new PropertyMetadata(true));

        /// <summary>The dependency property for FallbackText.</summary>
        public static readonly DependencyProperty FallbackTextProperty =
            DependencyProperty.Register(
                "FallbackText",
                typeof(string),
                typeof(SelsatiaImage),
                new PropertyMetadata(null));

        /// <summary>The dependency property for ImageSource.</summary>
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register(
                "ImageSource",
                typeof(ImageSource),
                typeof(SelsatiaImage),
                new PropertyMetadata(null));

        /// <summary>Converter for the ImagePath to ImageSource.</summary>
        private static readonly TypeConverter BitMapImageConverter =
            TypeDescriptor.GetConverter(typeof(ImageSource));

        /// <summary>The logging instance.</summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SelsatiaImage));

        /// <summary>Gets or sets the ImageSource.</summary>
        public ImageSource ImageSource
        {
            get => (ImageSource)this.GetValue(ImageSourceProperty);

            [SuppressMessage("ReSharper", "ValueParameterNotUsed",
                Justification =
                    "Default code scheme for Dependency Properties. 'value' is used in set notation by the Dependency Property System.")]
            set => this.SetValue(ImageSourceProperty, value);
        }

        /// <summary>Gets or sets the ImagePath.</summary>
        public string ImagePath
        {
            get => (string)this.GetValue(ImagePathProperty);

            [SuppressMessage("ReSharper", "ValueParameterNotUsed",
                Justification =
                    "Default code scheme for Dependency Properties. 'value' is used in set notation by the Dependency Property System.")]
            set => this.SetValue(ImagePathProperty, value);
        }

        /// <summary>Gets or sets the Error.</summary>
        public bool Error
        {
            get => (bool)this.GetValue(ErrorProperty);

            [SuppressMessage("ReSharper", "ValueParameterNotUsed",
                Justification =
                    "Default code scheme for Dependency Properties. 'value' is used in set notation by the Dependency Property System.")]
            set => this.SetValue(ErrorProperty, value);
        }

        /// <summary>Gets or sets the Fallback Text.</summary>
        public string FallbackText
        {
            get => (string)this.GetValue(FallbackTextProperty);

            [SuppressMessage("ReSharper", "ValueParameterNotUsed",
                Justification =
                    "Default code scheme for Dependency Properties. 'value' is used in set notation by the Dependency Property System.")]
            set => this.SetValue(FallbackTextProperty, value);
        }

        /// <summary>Called after the template has been applied</summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>Called when [path changed].</summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The DependencyPropertyChangedEventArgs.</param>
        private static void OnPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newvalue = e.NewValue as string;
            // File.Exists returns false for null or empty paths, so clearing ImagePath only logs a
            // warning and flags an error.
            var exists = File.Exists(newvalue);
            var control = (SelsatiaImage)d;

            if (exists)
            {
                // Converts from the path string; a file that exists but is not a readable image
                // makes this throw, which is logged and shown as an error.
                try
                {
                    control.ImageSource = (ImageSource)BitMapImageConverter.ConvertFromInvariantString(control.ImagePath);
                }
                catch (Exception ex)
                {
                    Log.Warn($"Image could not be loaded from: {newvalue}", ex);
                    exists = false;
                }
            }
            else
            {
                // A missing path leaves the previous ImageSource in place; only Error switches the
                // visible state.
                Log.Warn($"Image path not found at: {newvalue}");
            }

            // Set on every change, so a valid path after a bad one clears the error again.
            control.Error = !exists;
        }
    }
}
