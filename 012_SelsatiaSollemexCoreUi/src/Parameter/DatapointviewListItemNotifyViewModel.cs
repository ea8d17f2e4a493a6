using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Ui.Parameter
{
    /// <inheritdoc />
    public class DatapointviewListItemNotifyViewModel : NotifyBindableBase, IDatapointviewListItemNotifyViewModel
    {
        /// <summary>
        ///     creating a new instance of <see cref="DatapointviewListItemNotifyViewModel" />
        /// </summary>
        /// <param name="locationModel">current location the datapointview function is located at (needed for creating the full name e.g. "Schalten (AH_P001)"</param>
        /// <param name="functionModel">datapointview function</param>
        /// <param name="storageValue">storage value derived by <see cref="IParameterDatapointviewModel" /> model using the datapointview filter service</param>
        public DatapointviewListItemNotifyViewModel( ILocationModel locationModel, IFunctionModel functionModel, string storageValue )
        {
            Location     = locationModel;
            Function     = functionModel;
            StorageValue = storageValue;

            // Both models are needed to build the name; if either is missing, the item stands for
            // "nothing selected".
            if ( ( locationModel != null ) && ( functionModel != null ) )
            {
                // Name is set once from the first names; only DisplayValue follows later renames.
                Name = GetName( locationModel, functionModel );

                DisplayValue = Name;

                // A rename of the function rebuilds the display text, keeping it in step with the
                // model.
                PropertyObserverFactory.CreateStatic( functionModel, () => functionModel.EntityName, _ => DisplayValue = GetName( Location, Function ) )
                                      .Register( this );

                // A rename of the location likewise rebuilds the display text.
                PropertyObserverFactory.CreateStatic( locationModel, () => locationModel.EntityName, _ => DisplayValue = GetName( Location, Function ) )
                                       .Register( this );
            }
            else
            {
                // Twenty spaces give the empty entry a width in the list.
                Name         = new string( ' ', 20 );
                DisplayValue = Resources.Resources.NoParameterDatapointviewItemSelected;
            }
        }

        /// <inheritdoc />
        public ILocationModel Location { get; }

        /// <inheritdoc />
        public IFunctionModel Function { get; }

        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public string StorageValue { get; }

        /// <inheritdoc />
        public string DisplayValue { get => Get<string>(); private set => Set( value ); }
        
        /// <summary>
        /// For example, function "Switch" at location "Room 1" gives "Switch (Room 1)".
        /// </summary>
        private static string GetName( ILocationModel locationModel, IFunctionModel functionModel ) => $"{functionModel.EntityName} ({locationModel.EntityName})";
    }
}
