/*
 * Builds a one-root trade tree for display. At construction it asks the trade service for the
 * entry point, wraps it in a display view model, attaches a synced collection of all trades as its
 * children and selects that root. Selecting an item builds a new details view model from the
 * item's model. The view reads the list through a lazily created collection view sorted by
 * SmartIndex. If no entry point exists, the list stays empty, nothing is selected and an error is
 * logged.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Items;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using log4net;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Trades 
{
    public class TradeListViewModel : NotifyBindableBase, ITradeListViewModel
    {

        private readonly ITradeService tradeService;

        private readonly SelsatiaObservableCollection<ITradeDisplayViewModel> tradeList =
            new SelsatiaObservableCollection<ITradeDisplayViewModel>();

        private readonly Func<ITradeModel, ITradeDisplayViewModel> tradeDisplayViewModelCreator;
        private readonly Func<ITradeModel, ITradeViewModel> tradeViewModelCreator;

        private ListCollectionView tradeCollectionView;

        public TradeListViewModel(ITradeService tradeService, Func<ITradeModel, ITradeDisplayViewModel> tradeDisplayViewModelCreator, Func<ITradeModel, ITradeViewModel> tradeViewModelCreator)
        {
            this.tradeService = tradeService;
            this.tradeDisplayViewModelCreator = tradeDisplayViewModelCreator;
            this.tradeViewModelCreator = tradeViewModelCreator;
            // Runs last because it calls both creator functions and the service, which must
            // already be assigned.
            this.InitializeTradeList();
        }
        /// <summary>
        /// A null selection keeps the previous details view model; each non-null selection, even of
        /// the same item, creates a fresh one.
        /// </summary>
        public ITradeDisplayViewModel SelectedItem { get => this.Get<ITradeDisplayViewModel>(); set { this.Set(value); if (this.SelectedItem != null) this.SelectedDetailsViewModel = this.tradeViewModelCreator(this.SelectedItem.Model); } }

        public ITradeViewModel SelectedDetailsViewModel { get => this.Get<ITradeViewModel>(); set { this.Set(value); } }

        public ListCollectionView TradeCollection
        {
            get
            {
                if (this.tradeCollectionView == null)
                {
                    this.tradeCollectionView = new ListCollectionView(this.tradeList);
                    // The sort path resolves to "Model.SmartIndex", so items are ordered by their
                    // model's SmartIndex rather than by a property of the display view model.
                    this.tradeCollectionView.SortDescriptions.Add(new SortDescription($"{nameof(ITradeDisplayViewModel.Model)}.{nameof(ITradeModel.SmartIndex)}", ListSortDirection.Ascending));
                }
                return this.tradeCollectionView;
            }
        }

        private void InitializeTradeList()
        {
            var globalTradeCollectionModel = this.tradeService.GetTradeEntryPoint();
            if (globalTradeCollectionModel != null)
            {
                var globalTradeCollectionViewModel = this.tradeDisplayViewModelCreator(globalTradeCollectionModel);
                // Child view models are matched to trade models by comparing Id values with
                // Equals.
                globalTradeCollectionViewModel.Children = SyncedViewModelCollection<ITradeModel, ITradeDisplayViewModel>.Create(this.tradeService.GetAllTrades(), this.tradeDisplayViewModelCreator, (tradeViewModel, tradeModel) => tradeModel.Id.Equals(tradeViewModel.Model.Id));
                this.tradeList.Add(globalTradeCollectionViewModel);
                // The list holds only the root at this point, so First() is that root; setting it
                // also fills SelectedDetailsViewModel.
                this.SelectedItem = this.tradeList.First();
                this.SelectedItem.IsTreeItemSelected = true;
                return;
            }
            Log.Error("There is no entry point (trade collection) found.");
        }

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(TradeListViewModel));

    }
}
