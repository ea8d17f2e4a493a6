using System;
using System.Windows;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Interactivity;
using Telerik.ReportViewer.Wpf;

namespace Selsatia.Sollemex.Style
{
    /// <summary>
    /// Ist für den Reportviewer zuständig. Versetzt diesen je nach konfiguration in den richtigen Zoom Mode.
    /// Der Behavior ist für Buttons die zwischen FullScreen Ansicht (PageWidth) und Normal Ansicht (FullPage) wechseln negativ ein Boolean wert im
    /// Konstruktor auf false zu setzen.
    /// Ansonsten ist das Boolean automatisch auf true gesetzt.
    /// </summary>
    public class ChangeZoommodeBehavior : System.Windows.Interactivity.Behavior<FrameworkElement>
    {
        #region Dependency Properties

        /// <summary>
        /// Identifiziert die <see cref="IsFullScreenMode" /> Dependency Property.
        /// </summary>
        public static readonly DependencyProperty IsFullScreenModeProperty =
            DependencyProperty.Register("IsFullScreenMode", typeof (bool), typeof (ChangeZoommodeBehavior));

        #endregion

        #region Properties

        /// <summary>
        /// Bild Skalierung automatisch einstellen
        /// </summary>
        public bool IsFullScreenMode
        {
            get { return (bool) GetValue(IsFullScreenModeProperty); }
            set { SetValue(IsFullScreenModeProperty, value); }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Only a SelsatiaButton gets the click handler; on any other element the behavior stays
        /// inactive.
        /// </summary>
        protected override void OnAttached()
        {
            var customButtons = AssociatedObject as SelsatiaButton;
            if (customButtons != null)
            {
                customButtons.Click += SelsatiaButtonClick;
            }

            base.OnAttached();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Toggles from the current zoom mode first and then sets the target mode, so the viewer
        /// always ends in the target mode and gets a real change even when it is already there.
        /// </summary>
        private void SelsatiaButtonClick(object sender, RoutedEventArgs e)
        {
            // Works only when the button sits inside a ReportViewer's visual tree; otherwise the
            // click does nothing.
            var reportviewer = AssociatedObject.GetVisualParent<ReportViewer>();
            if (reportviewer == null)
            {
                return;
            }

            // True ends in PageWidth, false ends in FullPage; the property has no explicit
            // default, so unset behaves as false.
            if (IsFullScreenMode)
            {
                if (reportviewer.ZoomMode == ZoomMode.PageWidth)
                {
                    reportviewer.ZoomMode = ZoomMode.FullPage;
                }
                reportviewer.ZoomMode = ZoomMode.PageWidth;
            }
            else
            {
                if (reportviewer.ZoomMode == ZoomMode.FullPage)
                {
                    reportviewer.ZoomMode = ZoomMode.PageWidth;
                }
                reportviewer.ZoomMode = ZoomMode.FullPage;
            }
        }

        #endregion
    }
}
