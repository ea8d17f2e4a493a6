/*
 * Wraps a trade model for display in a tree and gives a placeholder entry when the model is null.
 * Property observers keep the name and the icon in line with the model. Children are shown through
 * a cached ListCollectionView sorted by smart index, and the smart index writes back into the
 * model. The rename command passes the model's id to the focus selection buffer.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Items;
using Selsatia.Sollemex.Universal.Mvvm;
namespace Selsatia.Sollemex.Core.Ui.Trade {
    public class TradeDisplayViewModel : ValidatableBindableBase, ITradeDisplayViewModel {
        private readonly IVisualizationIconResolver visualizationIconResolver;
        private ListCollectionView childrenCollection;
        private ISmartIndex smartIndex;

        public bool IsSelectable{ get; } = true;

        public TradeDisplayViewModel(ITradeModel model, IVisualizationIconResolver visualizationIconResolver, IFocusSelectionBuffer focusSelectionBuffer) {
            this.visualizationIconResolver = visualizationIconResolver;
            Model = model;

            // A null model yields the NoTrade text. Below, the same null gives a non-sortable item
            // with an empty brush and no automation id.
            LocalizedName = model?.EntityName ?? Resources.Resources.NoTrade;
            IsSortable = model != null;
            PropertyObserverFactory.CreateStatic(Model, () => Model.EntityName, updatedModel => LocalizedName = updatedModel.EntityName).Register(this);
            // Brush is computed on each read, so an IconId change only needs to announce it.
            PropertyObserverFactory.CreateStatic(Model, () => Model.IconId, _ => this.RaisePropertyChanged(() => Brush, RaisePropertyChanged)).Register(this);
            RenameCommand = new RelayCommand(_ => focusSelectionBuffer.Id = Model.Id);

            // Items start out expanded.
            IsTreeItemExpanderExpanded = true;
        }

        public ITradeModel Model{ get; }
        public bool IsSortable{ get; }
        public string LocalizedName{ get { return Get<string>(); } set { Set(value); } }

        public IEnumerable<ITradeDisplayViewModel> Children{
            get { return Get<IEnumerable<ITradeDisplayViewModel>>(); }
            set {
                Set(value);
                // Dropping the cached view makes the next ChildrenCollection read build a new view
                // over the new list.
                childrenCollection = null;
            }
        }

        public ListCollectionView ChildrenCollection{
            get {
                if (childrenCollection == null && Children != null){
                    // Children must implement IList for this cast. The view is built once per
                    // Children value and sorted by SmartIndexComparer.
                    childrenCollection = new ListCollectionView((IList) Children) {
                        CustomSort = new SmartIndexComparer()
                    };
                }
                return childrenCollection;
            }
        }

        public string AutomationId{ get { return Model?.LogicalName; } }
        public DrawingBrush Brush{ get { return Model != null ? visualizationIconResolver.GetIcon(Model.IconId) : new DrawingBrush(); } }
        public ICommand RenameCommand{ get; }
        public bool IsTreeItemExpanderExpanded{ get { return Get<bool>(); } set { Set(value); } }
        public bool IsTreeItemSelected{ get { return Get<bool>(); } set { Set(value); } }

        public ISmartIndex SmartIndex{
            get {
                // Created on first read and reused afterwards. Writes go straight into the model
                // and announce SmartIndex.
                return smartIndex ?? (smartIndex = new SmartIndex(() => Model.SmartIndex, newValue => {
                    Model.SmartIndex = newValue;
                    RaisePropertyChanged(nameof(SmartIndex));
                }));
            }
        }
    }
}
