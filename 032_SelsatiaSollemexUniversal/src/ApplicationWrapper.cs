using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Universal
{
    /// <summary>
    /// <see cref="IApplication"/> over Application.Current; the window events are those of the
    /// main window.
    /// </summary>
    public class ApplicationWrapper : IApplication
    {
        public event EventHandler StateChanged
        {
            add { if (MainWindow != null) MainWindow.StateChanged += value; }
            remove { if (MainWindow != null) MainWindow.StateChanged -= value; }
        }

        public event EventHandler Activate
        {
            add { if (Application.Current != null) Application.Current.Activated += value; }
            remove { if (Application.Current != null) Application.Current.Activated -= value; }
        }

        public event EventHandler Deactivated
        {
            add { if (Application.Current != null) Application.Current.Deactivated += value; }
            remove { if (Application.Current != null) Application.Current.Deactivated -= value; }
        }

        public Window MainWindow => Application.Current?.MainWindow;

        public WindowState WindowState => MainWindow?.WindowState ?? WindowState.Normal;

        public bool IsMinimized => WindowState == WindowState.Minimized;

        public void SetMainWindowIsEnabled(bool isEnabled)
        {
            if (MainWindow != null)
            {
                MainWindow.IsEnabled = isEnabled;
            }
        }

        public T TryFindResource<T>(object resourceKey) where T : class
        {
            return Application.Current?.TryFindResource(resourceKey) as T;
        }

        public T GetWindow<T>() where T : Window
        {
            return GetWindows<T>().FirstOrDefault();
        }

        public IEnumerable<T> GetWindows<T>() where T : Window
        {
            return Application.Current?.Windows.OfType<T>().ToList() ?? new List<T>();
        }

        public void Annex(Window window)
        {
            if (window != null && MainWindow != null && !ReferenceEquals(window, MainWindow))
            {
                window.Owner = MainWindow;
            }
        }
    }
}
