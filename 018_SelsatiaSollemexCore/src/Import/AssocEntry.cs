using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Import
{
    /// <summary>
    /// Implements an association.
    /// </summary>
    public sealed class AssocEntry : Entry, IAssocEntry
    {
        /// <summary>
        /// Appended to the URI to form the file name, so the href and the file name differ only by
        /// this suffix.
        /// </summary>
        public const string FileExtension = ".assoc";
        private const string AssocElement = "Association";

        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(AssocEntry));

        private static readonly System.ComponentModel.TypeConverter QualifiedNameConverter =
            TypeDescriptor.GetConverter(typeof(QualifiedName));

        private static readonly System.ComponentModel.TypeConverter EntityTypeConverter =
            TypeDescriptor.GetConverter(typeof(EntityType));

        /// <summary>
        /// Blank template with exactly two End elements; the first is treated as the parent end,
        /// and every attribute a setter may write must already exist here, because SetNodeAttribute
        /// never adds a missing attribute.
        /// </summary>
        private const string Template =
            @"<?xml version=""1.0"" encoding=""utf-8"" ?>
<Association uaid="""" uid="""" selfurl="""" removable=""false"" xmlns=""http://service.schema.selsatia.de/configuration"">
<End href="""" cat="""" uid="""" sortindex=""""/>
<End href="""" cat="""" uid="""" sortindex=""""/>
</Association>";

        private IAssocEndEntry source;
        private IAssocEndEntry target;

        /// <summary>
        /// Constructor to create a new association entry from scratch.
        /// </summary>
        public AssocEntry(
            string uri,
            QualifiedName collection,
            Lazy<IKeyFactory> keyFactory)
            : this(
                  uri + FileExtension,
                  QualifiedNameConverter.ConvertToString(collection),
                  XElement.Parse(Template).DescendantsAndSelf(XmlNamespace.Configuration + "Association").FirstOrDefault(),
                  keyFactory)
        {
            // SelfUrl must be set before the end roles are evaluated, since LastEndIsSource
            // compares its prefix with the last end's href.
            SelfUrl = uri; // Do not change!
            Uaid = QualifiedNameConverter.ConvertToString(collection);
            Uid = GetEntityId();
            // Only the first end gets an href here; the second keeps an empty href until it is
            // updated.
            Ends.First().Href = GetParentUri();
        }

        /// <summary>
        /// Constructor to populate an entry from an xml document reader.
        /// </summary>
        /// <param name="uri">The uniform resource identifier for the association.</param>
        /// <param name="collection">The target collection of the entity.</param>
        /// <param name="content">The xml content.</param>
        public AssocEntry(
            string uri,
            QualifiedName collection,
            XElement content,
            Lazy<IKeyFactory> keyFactory)
            : this(
                 uri + FileExtension,
                 QualifiedNameConverter.ConvertToString(collection),
                 content,
                 keyFactory)
        {
        }

        internal AssocEntry(
            string fileName,
            string collection,
            XElement content,
            Lazy<IKeyFactory> keyFactory)
            : base(fileName, collection, keyFactory)
        {
            Content = content;

            // Ends is a lazy query over the End nodes, so each enumeration yields new End wrappers
            // over the current Content at that moment.
            Ends = new XmlInterpreter(Content)
                .GetNodes("End")
                .Select(element => new End(element));
        }

        /// <summary>
        /// Gets or sets the XML <see cref="XElement"/> object.
        /// </summary>
        public XElement Content { get; set; }

        /// <summary>
        /// Gets or sets the qualified name of the collection.
        /// </summary>
        public string Uaid
        {
            get => GetNodeAttribute(Content, "uaid");
            set => SetNodeAttribute(Content, "uaid", value);
        }

        /// <summary>
        /// Gets or sets the <see cref="Guid"/> of the association.
        /// </summary>
        public string Uid
        {
            get => GetNodeAttribute(Content, "uid");
            set => SetNodeAttribute(Content, "uid", value);
        }

        /// <summary>
        /// Gets or sets the fully qualified relative URL of the entity.
        /// </summary>
        public string SelfUrl
        {
            get => GetNodeAttribute(Content, "selfurl");
            set => SetNodeAttribute(Content, "selfurl", value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the entity is removable.
        /// </summary>
        public bool Removable
        {
            // A missing attribute counts as false; an unparseable value makes XmlConvert throw.
            get
            {
                string removable = GetNodeAttribute(Content, "removable");
                return XmlConvert.ToBoolean(string.IsNullOrEmpty(removable) ? "false" : removable);
            }
            set => SetNodeAttribute(Content, "removable", XmlConvert.ToString(value));
        }

        public IAssocEndEntry Source
        {
            get
            {
                // The cache is keyed on source only; source and target are always assigned
                // together by EvaluateEnds.
                if (source == null)
                    EvaluateEnds();

                return source;
            }
        }

        public IAssocEndEntry Target
        {
            get
            {
                // Checks source rather than target on purpose, because both fields are filled in
                // the same call.
                if (source == null)
                    EvaluateEnds();

                return target;
            }
        }

        public IEnumerable<IAssocEndEntry> Ends { get; }

        public bool IsAssociatedWith(string id)
        {
            // Suffix match on the href, so an id that is the tail of a longer id also matches.
            return Ends.Any(end => end.Href.EndsWith(id));
        }

        public IAssocEndEntry GetEnd(EntityType entityType)
        {
            bool EndMatches(EntityType type, IAssocEndEntry associationEnd)
            {
                return associationEnd.Cat == EntityTypeConverter.ConvertToString(type);
            }

            // The source is checked first, so when both ends share the category the source is
            // returned.
            if (EndMatches(entityType, Source))
                return Source;

            if (EndMatches(entityType, Target))
                return Target;

            return null;
        }

        /// <summary>
        /// Copies the xml content into the destination stream.
        /// </summary>
        /// <param name="dest">The destination stream.</param>
        public override void CopyContentTo(System.IO.Stream dest)
        {
            Content.Save(dest);
        }

        public override XElement GetDocument() => Content;

        public override string ToString()
        {
            // Reading Source and Target here may trigger end evaluation.
            return Content.Name.LocalName + " " + Uaid + " [Uid: " + Uid + "] [Source: " + Source.Cat + ": " +
                   Source.Uid + " @ " + Source.SortIndex + "] [Target: " + Target.Cat + ": " + Target.Uid + " @ " +
                   Target.SortIndex + "]";
        }

        /// <summary>
        /// Gets the value from the first attribute that matches the provided name.
        /// </summary>
        /// <returns>The value object.</returns>
        private static string GetNodeAttribute(XElement node, string attribute)
        {
            // A null node or a missing attribute both read as an empty string, never as null.
            return node?.Attribute(attribute)?.Value ?? string.Empty;
        }

        /// <summary>
        /// Updates the value from the first attribute that matches the provided name.
        /// </summary>
        private static void SetNodeAttribute(XElement node, string attribute, string value)
        {
            XAttribute element = node.Attribute(attribute);
            if (element != null)
            {
                element.SetValue(value);
            }
            else
            {
                // Writes to a missing attribute are logged and dropped, and the XML is left
                // unchanged.
                Log.Error($"{node} does not contain the attribute {attribute}.");
            }
        }

        private void EvaluateEnds()
        {
            if (LastEndIsSource())
            {
                source = Ends.Last();
                target = Ends.First();
            }
            else
            {
                source = Ends.First();
                target = Ends.Last();
            }
        }

        private bool LastEndIsSource()
        {
            if (!string.IsNullOrEmpty(SelfUrl))
            {
                // Subtracting 1 skips the separator before the key, so the prefix is the parent
                // URI. For example, with "a/b/KEY" the key is at 4, the index is 3 and the prefix
                // is "a/b". An index of 0 or lower, or a key that is not found, counts as not
                // matching.
                int index = SelfUrl.IndexOf(Key.QualifiedName, StringComparison.InvariantCulture) - 1;
                if (index > 0)
                {
                    string uri = SelfUrl.Substring(0, index);
                    // When the last end's href equals the SelfUrl prefix, the last end is the
                    // parent and therefore the source, so the default order is reversed.
                    if (Ends?.Last()?.Href == uri)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Implements an association end.
        /// </summary>
        public class End : IAssocEndEntry
        {
            private static readonly System.ComponentModel.TypeConverter EntityTypeConverter = TypeDescriptor.GetConverter(typeof(EntityType));

            internal End(XElement content)
            {
                Content = content;
            }

            public XElement Content { get; }

            /// <summary>
            /// Gets or sets the fully qualified relative URL of the association target.
            /// </summary>
            public string Href
            {
                get => GetNodeAttribute(Content, "href");
                set => SetNodeAttribute(Content, "href", value);
            }

            /// <summary>
            /// Gets or sets the reference category type.
            /// </summary>
            public string Cat
            {
                get => GetNodeAttribute(Content, "cat");
                set => SetNodeAttribute(Content, "cat", value);
            }

            /// <summary>
            /// Gets or sets the application or device UID.
            /// </summary>
            public string Uid
            {
                get => GetNodeAttribute(Content, "uid");
                set => SetNodeAttribute(Content, "uid", value);
            }

            /// <summary>
            /// Gets or sets the index for sorting.
            /// </summary>
            public string SortIndex
            {
                get => GetNodeAttribute(Content, "sortindex");
                set => SetNodeAttribute(Content, "sortindex", value);
            }

            /// <summary>
            /// An omitted sortIndex writes an empty value, which MajorChangeHandler3To4 later fills
            /// from the end's SmartIndex.
            /// </summary>
            public void Update(IXmlEntry entity, EntityType cat, string sortIndex = "")
            {
                Uid = entity.GetEntityId();
                Cat = EntityTypeConverter.ConvertToString(cat);
                Href = entity.GetHref();
                SortIndex = sortIndex;
            }
        }
    }
}
