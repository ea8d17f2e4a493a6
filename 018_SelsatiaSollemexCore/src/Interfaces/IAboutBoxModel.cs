/*
 * Version data for the about box; the alias makes Version mean System.Version in this file.
 */
using System;
using Selsatia.Sollemex.Universal.Version;
using Version = System.Version;

namespace Selsatia.Sollemex.Core.Interfaces
{
    public interface IAboutBoxModel
    {
        SemVersion Version { get; }
        Version VersionTelerik { get; }
    }
}
