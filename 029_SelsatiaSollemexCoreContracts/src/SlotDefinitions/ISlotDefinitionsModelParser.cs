/*
 * Converts slot definitions between XML elements and models, and applies an XML definition to an
 * existing slot host.
 */
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Contracts.SlotDefinitions
{
   public interface ISlotDefinitionsModelParser
   {
      ISlotDefinitionsModel Parse(XElement slotDefinitionsXml);

      XElement Serialize(ISlotDefinitionsModel slotDefinitionsModel);

      void Update(ISlotHostModel slotHostModel, XElement slotDefinitionsXml);
   }
}
