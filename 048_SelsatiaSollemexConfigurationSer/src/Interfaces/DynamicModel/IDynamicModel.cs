/*
 * Describes a service object whose members are read and written by name, either through dynamic
 * binders or plain property-name strings. It can also be disposed, serialized and refreshed from
 * syndication XML, exposes child collections and association collections, and raises
 * property-change notifications.
 */
using System;
using System.Runtime.Serialization;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using System.Dynamic;
using System.ComponentModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel
{
    public interface IDynamicModel : IDisposable, ISerializable, IServiceObject, IRefreshable, IParent, INotifyPropertyChanged
    {
        DateTime CreationDate { get; }
        Uri BaseUri { get; }
        EntityType Category { get; }
        IXmlInterpreter XmlInterpreter { get; }
        
        /// <summary>
        /// These two have the same shape as the overridable TryGetMember and TrySetMember of
        /// DynamicObject, so a dynamically bound implementation can route member access here.
        /// </summary>
        bool TryGetMember(GetMemberBinder binder, out object result);
        bool TrySetMember(SetMemberBinder binder, object value);
        IServiceObjectReadOnlyCollection GetAssociationCollection(QualifiedName association);
        Uri GetUri(QualifiedName qualifiedName);
        object GetMember(string propertyName);
        void SetMember(string propertyName, object value);
    }
}
