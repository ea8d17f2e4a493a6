using System;
using System.ComponentModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using System.Linq;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    /// <inheritdoc />
    /// <summary>
    /// Key that is based on a fileName.
    /// </summary>
    public class Key : IKey
    {
        private readonly Lazy<string[]> fileType;
        private readonly Lazy<string[]> segments;
        private readonly Lazy<string> id;
        private readonly Lazy<string> relativeUri;
        private readonly Lazy<IIdObject> idObject;
        private readonly Lazy<int> hashCode;
        private readonly Lazy<string> qualifiedName;
        private readonly Lazy<QualifiedName> qualifiedNameEnum;
        private readonly TypeConverter qualfiedNameConverter = TypeDescriptor.GetConverter(typeof(QualifiedName));

        /// <summary>
        /// C'tor of the Key class.
        /// </summary>
        /// <param name="fileName"></param>
        public Key(string fileName)
        {
            // The file name is expected to look like "a/b/Type/$id.ext". Each part is parsed
            // lazily, the first time it is used, so a malformed name fails on first access and not
            // in the constructor.
            FileName = fileName;
            fileType = new Lazy<string[]>(() => FileName.Split('.'));
            segments = new Lazy<string[]>(() => fileType.Value[0].Split('/'));
            // This needs at least two path segments. A name without "/" throws
            // IndexOutOfRangeException when it is first accessed.
            qualifiedName = new Lazy<string>(() => segments.Value[segments.Value.Length - 2]);
            // For example, "x/y/Type/$42.xml" gives Id "42", QualifiedName "Type" and RelativeUri
            // "Type/$42".
            id = new Lazy<string>(() => segments.Value.Last().TrimStart('$'));
            relativeUri = new Lazy<string>(() => string.Join("/", segments.Value.Skip(2)));
            idObject = new Lazy<IIdObject>(() => new IdObject(Uri));
            hashCode = new Lazy<int>(CreateHashCode);
            qualifiedNameEnum = new Lazy<QualifiedName>(() => (QualifiedName)qualfiedNameConverter.ConvertFromString(QualifiedName));
        }

        /// <inheritdoc />
        public string FileName { get; }
        public string Uri => fileType.Value[0];
        /// <summary>
        /// This throws when the name has no '.'. Only the text between the first and second dots
        /// counts as the file type.
        /// </summary>
        public string FileType => fileType.Value[1];
        public string RelativeUri => relativeUri.Value;
        public string Id => id.Value;
        public IIdObject IdObject => idObject.Value;
        public string QualifiedName => qualifiedName.Value;
        public QualifiedName QualifiedNameEnum => qualifiedNameEnum.Value;

        /// <summary>
        /// Specifies whether the specified <see cref="T:Selsatia.Sollemex.Core.Contracts.Commissioning.IKey" /> is equal to this instance.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="T:Selsatia.Sollemex.Core.Contracts.Commissioning.IKey" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator == (Key first, IKey other) => object.ReferenceEquals(first, null) ? object.ReferenceEquals(other, null) : first.Equals(other);
        /// <summary>
        /// Both operators call Equals on the left operand when it is not null; a null Key on the
        /// left equals only a null right operand.
        /// </summary>
        public static bool operator != (Key first, IKey other) => !(first == other);

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
        /// </returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(IKey other) => Equals(other as Key);

        public override int GetHashCode() => hashCode.Value;

        /// <summary>
        /// Entity keys compare by Id only, so two different types with the same Id are equal.
        /// Association keys compare by the path after the first two segments. The hash code follows
        /// the same rule so that dictionary lookups stay consistent.
        /// </summary>
        public bool Equals(Key otherKey)
        {
            // Comparing with a null or non-Key argument returns false instead of throwing.
            if (FileType != "assoc") return Id.Equals(otherKey?.Id);
            return RelativeUri.Equals(otherKey?.RelativeUri);
        }

        public override string ToString() => FileName;

        private int CreateHashCode()
        {
            if (FileType != "assoc") return Id.GetHashCode();
            return RelativeUri.GetHashCode();
        }
    }
}
