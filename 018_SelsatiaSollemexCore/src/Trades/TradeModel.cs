/*
 * Represents a trade as a typed element. The constructor fixes its type to Trade, and the
 * addressing prefix and separator group are constants. Name mirrors the base EntityName, and two
 * flags are kept in the base class's Get/Set property store.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Trades
{
    public class TradeModel : TypedElementModel, ITradeModel
    {
        public TradeModel(IIdObject idObject)
            : base(idObject)
        {
            Type = TypedElementTypeEnum.Trade;
        }

        public string Name { get { return EntityName; } }

        public override string AddressingSchemePrefix
        {
            get
            {
                return "urn:gds:trd";
            }
        }

        public override AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup
        {
            get
            {
                return AddressingSchemePreSeparatorGroup.Trade;
            }
        }

        public bool IsVisible
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool ShowHierarchical
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public override bool Equals(object obj)
        {
            // Identity shortcut that runs before the type and Id checks.
            if (this == obj)
            {
                return true;
            }

            // Requires exactly the same runtime type, so a subclass instance with the same Id is
            // not equal.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            var model = obj as ITradeModel;
            // Same type and same Id means equal, whatever the values of IsVisible and
            // ShowHierarchical.
            if (model != null && model.Id.Equals(Id))
            {
                return true;
            }

            return false;
        }
    }
}
