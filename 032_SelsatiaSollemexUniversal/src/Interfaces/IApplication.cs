using System;
using System.Collections.Generic;
using System.Windows;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    /// <summary>
    /// The running WPF application and its windows, implemented by ApplicationWrapper.
    /// </summary>
    public interface IApplication
    {
        event EventHandler StateChanged;

        event EventHandler Activate;

        event EventHandler Deactivated;

        Window MainWindow { get; }

        WindowState WindowState { get; }

        bool IsMinimized { get; }

        void SetMainWindowIsEnabled(bool isEnabled);

        T TryFindResource<T>(object resourceKey) where T : class;

        T GetWindow<T>() where T : Window;

        IEnumerable<T> GetWindows<T>() where T : Window;

        /// <summary>
        /// Makes the main window the owner of the window.
        /// </summary>
        void Annex(Window window);
    }
}
