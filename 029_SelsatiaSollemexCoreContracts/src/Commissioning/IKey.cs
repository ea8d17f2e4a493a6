/*
 * Identifies one archive entry by id object, file type, qualified name, URIs, id and file name;
 * IEquatable lets two keys be compared for equality.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IKey : IEquatable<IKey>
    {
        IIdObject IdObject { get; }
        string FileType { get; }
        string QualifiedName { get; }
        QualifiedName QualifiedNameEnum { get; }
        string RelativeUri { get; }
        string Uri { get; }
        string Id { get; }
        string FileName { get; }
    }
}
