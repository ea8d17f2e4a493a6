using System;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Interactivity
{
    /// <summary>
    /// Releases the view models of views when the shell empties its regions: views that no region holds
    /// (nested views, popups) register themselves so that they are released too.
    /// </summary>
    public interface IControlResetter
    {
        /// <summary>Remembers a view that no region reaches, to be released by <see cref="ClearUnreachableViews"/>.</summary>
        void AddUnreachableControl(FrameworkElement control);

        /// <summary>Releases every remembered view and forgets them.</summary>
        void ClearUnreachableViews();

        /// <summary>Releases the view models of the view's logical children.</summary>
        void ClearViewChildren(Control view);

        /// <summary>The element's view model when it is disposable, else null.</summary>
        IDisposable GetDisposableViewModel(FrameworkElement element);
    }
}
