/*
 * Re-encrypts the Sda credentials held in the given XML entries.
 */
using Selsatia.Sollemex.Core.Contracts;
using System.Collections.Generic;
namespace Selsatia.Sollemex.Core.Interfaces.Import
{
    internal interface ISdaCredentialsReEncrypter
    {
        void Execute(IEnumerable<IXmlEntry> entries);
    }
}
