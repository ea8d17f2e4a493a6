/*
 * A single method whose three arguments all default to null, so callers may pass none of them.
 */
using System;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Interfaces.Navigation
{
    public interface INewWindowManager
    {
        void OpenNewWindow(Uri baseUri = null, IIdObject projectId = null, string projectName = null);
    }
}
