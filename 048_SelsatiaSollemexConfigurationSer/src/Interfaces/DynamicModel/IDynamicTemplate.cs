/*
 * Describes a serializable service object backed by an XML element. Its category can be changed,
 * and its members are read and written through dynamic binders in the same way as IDynamicModel.
 */
using System.Xml.Linq;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using System.Runtime.Serialization;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel
{
    public interface IDynamicTemplate : ISerializable, IServiceObject
    {
        XElement Xml { get; }
        EntityType Category { get; set; }
        IXmlInterpreter XmlInterpreter { get; }
        bool TryGetMember(System.Dynamic.GetMemberBinder binder, out object result);
        bool TrySetMember(System.Dynamic.SetMemberBinder binder, object value);
    }
}
