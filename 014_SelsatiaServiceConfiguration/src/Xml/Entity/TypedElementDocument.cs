using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Linq;

namespace Selsatia.Service.Configuration.Xml.Entity
{
    /// <summary>
    /// Class TypedElementDocument.
    /// </summary>
    public class TypedElementDocument : SelsatiaXmlDocument, ITypedElementDocument
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TypedElementDocument"/> class.
        /// </summary>
        /// <param name="root">root description</param>
        public TypedElementDocument(XElement root) : base(root)
        {
        }

        /// <summary>
        /// Gets the SubType
        /// Null if there is no Subtype element. Otherwise the Subtype value; if that is "Room",
        /// the UiType value (or the Roomtype value if there is no UiType element) is returned
        /// when present and not empty, else "Room".
        /// </summary>
        [SuppressMessage("Maintainability", "CA1508:Avoid dead conditional code", Justification = "False negative, not true.")]
        public string SubType
        {
            get
            {
                var innerSubtype = Root.Element(TargetNamespace + "Subtype");

                if (innerSubtype == null)
                {
                    return null;
                }

                // The comparison is case-sensitive, so "room" is returned as it is.
                if (innerSubtype.Value != "Room")
                {
                    return innerSubtype.Value;
                }

                // UiType takes precedence over Roomtype, even when it is empty. So an empty UiType
                // gives "Room" without looking at Roomtype.
                var type = Root.Element(TargetNamespace + "UiType") ?? Root.Element(TargetNamespace + "Roomtype");
                if (type == null)
                {
                    return innerSubtype.Value;
                }

                return string.IsNullOrEmpty(type.Value) ? innerSubtype.Value : type.Value;
            }
        }

        /// <summary>
        /// Gets or sets the SmartIndex
        /// </summary>
        /// <value>The value of the SmartIndex</value>
        public string SmartIndex
        {
            get
            {
                var elem = Root.Element(TargetNamespace + "SmartIndex");
                // A missing SmartIndex element throws a NullReferenceException, because the
                // constructor does not check for it.
                return elem.Value;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                var elem = Root.Element(TargetNamespace + "SmartIndex");
                elem.Value = value;
            }
        }
    }
}
