using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Interactivity
{
    /// <summary>
    /// Clears the data context of views and disposes their view models when the shell resets its regions.
    /// </summary>
    public class ControlResetter : IControlResetter
    {
        private readonly List<WeakReference<FrameworkElement>> unreachableControls = new List<WeakReference<FrameworkElement>>();

        public void AddUnreachableControl(FrameworkElement control)
        {
            this.unreachableControls.Add(new WeakReference<FrameworkElement>(control));
        }

        public void ClearUnreachableViews()
        {
            foreach (var reference in this.unreachableControls.ToList())
            {
                if (reference.TryGetTarget(out var control))
                {
                    Release(control);
                }
            }

            this.unreachableControls.Clear();
        }

        public void ClearViewChildren(Control view)
        {
            foreach (var child in LogicalTreeHelper.GetChildren(view).OfType<FrameworkElement>())
            {
                if (child is Control control)
                {
                    this.ClearViewChildren(control);
                }

                if (child.DataContext != view.DataContext)
                {
                    Release(child);
                }
            }
        }

        public IDisposable GetDisposableViewModel(FrameworkElement element)
        {
            return element.DataContext as IDisposable;
        }

        private void Release(FrameworkElement element)
        {
            var disposableViewModel = this.GetDisposableViewModel(element);
            element.DataContext = null;
            disposableViewModel?.Dispose();
        }
    }
}
