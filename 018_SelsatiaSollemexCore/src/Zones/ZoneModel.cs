using System;
using System.Globalization;
using Selsatia.Sollemex.Core.Model;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Zones
{
    using Selsatia.Sollemex.Core.Contracts;

    /// <summary>
    /// Zone model whose Type is fixed to Zone at construction and whose equality rests on UiType.
    /// </summary>
    public class ZoneModel : TypedElementModel, IZoneModel
    {
        public ZoneModel(IIdObject idObject)
            : base(idObject)
        {
            Type = TypedElementTypeEnum.Zone;
        }

        /// <summary>
        /// Der Zonentypname wird hier auf dem EntityName geblattet, weshalb hier nicht explizit auf diese Property verwiesen werden muss
        /// </summary>
        /// <value>Der Name.</value>
        public string Name
        {
            get
            {
                return EntityName;
            }
        }

        public bool IsVisible { get; set; }

        /// <summary>
        /// Nulls throw and non-zones sort first; an equal zone or a zone with the same UiType
        /// returns 0, and other zones are ordered by the text of their UiType.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(String.Format(CultureInfo.InvariantCulture, "The parameter obj must not be null."));
            }

            IZoneModel model = obj as IZoneModel;
            if (model == null)
            {
                return -1;
            }

            if (obj.Equals(this))
            {
                return 0;
            }

            if (UiType.Equals(model.UiType))
            {
                return 0;
            }

            return String.CompareOrdinal(UiType.ToString(), model.UiType.ToString());
        }

        /// <summary>
        /// Two zones of the same runtime type with equal UiType count as equal whatever their
        /// names; GetHashCode is not overridden here to match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            ZoneModel zone = obj as ZoneModel;

            if (zone != null && zone.UiType.Equals(UiType))
            {
                return true;
            }

            return false;
        }

        public override string ToString()
        {
            return String.Format("{0} {1}", EntityName, UiType);
        }
    }
}
