/*
 * Lets the user pick a channel for a channel parameter. GetChannels asks the aggregator for
 * channels, leaving out the model's Values and including derived ones when ShowDerived is set. It
 * stores them in the channels field and yields one pair per channel, with the channel's list
 * position as Index. SelectedItem maps the model's stored URN back to a pair, and UpdateCommand
 * maps the chosen pair to a channel, builds its URN and writes it to the model. A property
 * observer re-selects whenever the model's Value changes.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Modules.Visualization.Parser.Functions.Parameter;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Universal;
using System;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions.Parameter
{
    /// <summary>
    /// Index is the position of the channel in the channels list of ParameterChannelViewModel, and
    /// that position is how a selected pair leads back to its channel.
    /// </summary>
    public class LocalizationKeyValuePair
    {
        public int Index { get; set; }
        public string Value { get; set; }
        public string LocalizedValue { get; set; }
    }

    public class ParameterChannelViewModel : ParameterViewModelBase
    {
        #region Constructor

        public ParameterChannelViewModel(
            IParameterHostModel parameterHostModel,
            IParameterModel model,
            IRepositoryFactory repositoryFactory,
            IRepresentationService representationService,
            Lazy<IPackageParameterHostModel> localizedPackageParameterHostModel,
            IChannelParameterAggregator channelParameterAggregator,
            IEntityAddressingScheme addressingScheme)
            : base(parameterHostModel, model, repositoryFactory, representationService, localizedPackageParameterHostModel)
        {
            this.channelParameterAggregator = channelParameterAggregator;
            this.addressingScheme = addressingScheme;
            UpdateCommand = new RelayCommand(DoUpdateExecute, CanUpdate);

            // Deferred and materialized with ToList, so the aggregator is queried once, on first
            // access, and channels stays fixed afterwards.
            localizedValues = new Lazy<IEnumerable<LocalizationKeyValuePair>>(() => GetChannels().ToList());
            
            PropertyObserverFactory
                .CreateStatic(Model, PropertyNameResolver.GetPropertyName(() => ParameterChannelModel.Value),
                    (IParameterModel changedModel) =>
                    {
                        UpdateValueProperty();
                    })
                .Register(this);
        }

        #endregion

        #region Public properties

        public LocalizationKeyValuePair SelectedItem
        {
            // Computed on first read from the model's URN and then cached; UpdateValueProperty
            // replaces it when the model changes.
            get { return selectedItem ?? (selectedItem = GetDefaultSelectedItem()); }
            set
            {
                selectedItem = value;
                OnPropertyChanged(() => SelectedItem);
            }
        }

        public IEnumerable<LocalizationKeyValuePair> LocalizedValues => localizedValues.Value;
        public override string ValueTooltip => null;


        private ParameterChannelModel ParameterChannelModel => Model as ParameterChannelModel;

        #endregion

        #region Public methods

        protected override void UpdateValueProperty()
        {
            SelectedItem = GetDefaultSelectedItem();
        }

        protected override bool CanUpdate(object param)
        {
            return true;
        }

        /// <summary>
        /// Reading LocalizedValues first matters, because it forces GetChannels to run and fill
        /// channels before channels is searched. With channels A, B, C and a stored URN of B, the
        /// result is the pair with Index 1. An unknown URN falls back to the first pair, or to null
        /// if there are no channels.
        /// </summary>
        private LocalizationKeyValuePair GetDefaultSelectedItem()
        {
            var urn = ParameterChannelModel.Value;
            var values = LocalizedValues;
            var channelModel = channels.FirstOrDefault(channel => addressingScheme.GetUrn(channel).Equals(urn));
            if (channelModel == null)
                return values.FirstOrDefault();

            return values.FirstOrDefault(item => item.Index.Equals(channels.IndexOf(channelModel)));
        }

        private void DoUpdateExecute(object obj)
        {
            // Nothing is done while no entry is selected.
            if (SelectedItem == null)
            {
                return;
            }

            // The URN comes from the channel at the pair's Index; the model is written and
            // UpdateExecute called only if the URN changed.
            var urn = addressingScheme.GetUrn(GetSelectedChannel(SelectedItem));
            if (ParameterChannelModel.Value != urn)
            {
                ParameterChannelModel.Value = urn;
                UpdateExecute(obj);
            }
        }

        private IChannelModel GetSelectedChannel(LocalizationKeyValuePair item)
        {
            return channels[item.Index];
        }

        /// <summary>
        /// Values here lists channels to exclude. Because this is an iterator, channels is assigned
        /// only when enumeration begins, which the lazy ToList triggers. Value and LocalizedValue
        /// both get the channel's EntityName, and IndexOf matches the list position as long as each
        /// channel appears once.
        /// </summary>
        private IEnumerable<LocalizationKeyValuePair> GetChannels()
        {
            var exludedChannels = ParameterChannelModel.Values;
            bool showDerived = ParameterChannelModel.ShowDerived;

            channels = channelParameterAggregator.GetChannels(exludedChannels, showDerived).ToList();

            foreach (var channel in channels)
            {
                var localizedName = channel.EntityName;
                var localizedValue = localizedName;
                yield return new LocalizationKeyValuePair() { Index = channels.IndexOf(channel), Value = localizedName, LocalizedValue = localizedValue };
            }
        }

        private readonly IChannelParameterAggregator channelParameterAggregator;
        private readonly IEntityAddressingScheme addressingScheme;
        private readonly Lazy<IEnumerable<LocalizationKeyValuePair>> localizedValues;

        private LocalizationKeyValuePair selectedItem = null;
        /// <summary>
        /// Null until LocalizedValues is first read; GetDefaultSelectedItem and GetSelectedChannel
        /// rely on that read having happened.
        /// </summary>
        private List<IChannelModel> channels;

        #endregion
    }
}
