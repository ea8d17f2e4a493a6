/*
 * GetValidFile turns content into a checked XDocument, and ValidateFile checks an existing
 * document. Both methods also report a changeIndex out value.
 */
using System.Xml.Linq;
namespace Selsatia.Sollemex.Core.Interfaces.Releases
{
    public interface IOnlinePackageFileValidator
    {
        XDocument GetValidFile(string content, out int changeIndex);

        bool ValidateFile(XDocument document, out int changeIndex);
    }
}
