/*
 * Disables the application's main window for as long as an instance lives: the constructor passes
 * a disable call and Dispose an enable call to Dispatch.Action at normal priority, so work inside
 * a using block runs with the window disabled.
 */
using System;
using System.Windows.Threading;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Project.Export
{
    internal class ApplicationDisabler : IApplicationDisabler
    {
        private readonly IApplication application;

        public ApplicationDisabler(IApplication application)
        {
            this.application = application;
            Dispatch.Action(() => this.application.SetMainWindowIsEnabled(false), DispatcherPriority.Normal);
        }

        public void Dispose()
        {
            Dispatch.Action(() => application.SetMainWindowIsEnabled(true), DispatcherPriority.Normal);
        }
    }
}
