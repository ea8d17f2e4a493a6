/*
 * Lets the user drag an element with the left mouse button by moving a TranslateTransform that the
 * behavior installs on it. A press records the mouse position and the current translation, then
 * captures the mouse. A move while captured sets the translation, and a release ends the capture.
 * All positions are measured against the application's main window.
 */
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace Sollemex.LogicModule.Editor.UiElements.Behaviors
{
    public class DragBehavior : Behavior<UIElement>
    {
        private readonly TranslateTransform transform = new TranslateTransform();
        private Point elementStartPosition;
        private Point mouseStartPosition;
        private Vector transformStartOffset;

        protected override void OnAttached()
        {
            // The main window is read once, when the behavior attaches, and stays the reference
            // for every position afterwards.
            Window parent = Application.Current.MainWindow;

            // Installing this transform replaces any render transform the element already had.
            AssociatedObject.RenderTransform = transform;
            AssociatedObject.MouseLeftButtonDown += (sender, e) =>
                                                    {
                                                        elementStartPosition =
                                                            AssociatedObject.TranslatePoint(new Point(),
                                                                                            parent);
                                                        mouseStartPosition = e.GetPosition(parent);
                                                        transformStartOffset = new Vector(transform.X, transform.Y);

                                                        // Capture keeps move and release events arriving
                                                        // when the pointer leaves the element, and it is
                                                        // what tells the move handler a drag is in progress.
                                                        AssociatedObject.CaptureMouse();
                                                    };

            AssociatedObject.MouseLeftButtonUp += (sender, e) => AssociatedObject.ReleaseMouseCapture();

            AssociatedObject.MouseMove += (sender, e) =>
                                          {
                                              // The offset is measured from the press point and added
                                              // to the translation held when the drag began. For example,
                                              // pressing at (100,50) and moving to (130,70) adds
                                              // X=30, Y=20, so the next drag continues from where
                                              // the element was dropped.
                                              Vector delta = e.GetPosition(parent) - mouseStartPosition;

                                              // Moves without capture, such as hovering, compute
                                              // the delta but change nothing.
                                              if (AssociatedObject.IsMouseCaptured)
                                              {
                                                  transform.X = transformStartOffset.X + delta.X;
                                                  transform.Y = transformStartOffset.Y + delta.Y;
                                              }
                                          };
        }
    }
}
