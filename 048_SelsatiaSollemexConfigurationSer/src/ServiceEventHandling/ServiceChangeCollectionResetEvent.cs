/*
 * Represents a collection reset event whose fields are all read by the base parser from its XML
 * element; it carries no entity id, and its text form is "Reset: " plus the collection-type name.
 */
using System.Text;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling;

namespace Selsatia.Sollemex.ConfigurationServiceClient.ServiceEventHandling
{
  public class ServiceChangeCollectionResetEvent : ServiceChangeEventBase, IServiceChangeCollectionResetEvent
  {
    public ServiceChangeCollectionResetEvent(XElement element)
      : base(element)
    {
    }

    public override string ToString()
    {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append("Reset: ");
      stringBuilder.Append(base.ToString());
      return stringBuilder.ToString();
    }
  }
}
