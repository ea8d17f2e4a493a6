namespace Selsatia.Sollemex.Interactivity
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Process-wide hook that reports a release of the left mouse button anywhere on the screen,
    /// also where WPF sees no mouse event during a drag. AdornerWindowHelper starts it when the drag
    /// window is shown; the shell collapses the drag window on MouseEvent and stops the hook.
    /// </summary>
    public static class MouseHook
    {
        private const int WhMouseLowLevel = 14;
        private const int WmLeftButtonUp = 0x0202;

        // Kept in a field so the delegate handed to user32 is not collected while the hook is set.
        private static readonly Win32.LowLevelMouseProc HookProc = HookCallback;

        private static IntPtr hookId = IntPtr.Zero;

        public static event EventHandler MouseEvent;

        public static void Start()
        {
            if (hookId != IntPtr.Zero)
            {
                return;
            }

            using (var module = Process.GetCurrentProcess().MainModule)
            {
                hookId = Win32.SetWindowsHookEx(WhMouseLowLevel, HookProc, Win32.GetModuleHandle(module.ModuleName), 0);
            }
        }

        public static void Stop()
        {
            if (hookId == IntPtr.Zero)
            {
                return;
            }

            Win32.UnhookWindowsHookEx(hookId);
            hookId = IntPtr.Zero;
        }

        private static IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0 && wParam == (IntPtr)WmLeftButtonUp)
            {
                MouseEvent?.Invoke(null, EventArgs.Empty);
            }

            return Win32.CallNextHookEx(hookId, nCode, wParam, lParam);
        }
    }
}
