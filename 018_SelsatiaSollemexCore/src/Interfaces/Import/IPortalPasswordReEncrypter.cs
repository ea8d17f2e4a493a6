/*
 * Re-encrypts the portal passwords stored in the given XML entries.
 */
using Selsatia.Sollemex.Core.Contracts;
using System.Collections.Generic;
namespace Selsatia.Sollemex.Core.Interfaces.Import
{
    internal interface IPortalPasswordReEncrypter
    {
        void Execute(IEnumerable<IXmlEntry> entries);
    }
}
