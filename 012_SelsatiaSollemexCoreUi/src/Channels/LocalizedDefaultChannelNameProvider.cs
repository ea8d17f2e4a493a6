/*
 * Keeps a channel's displayed name in step with its localization. On construction, and each time
 * the model's EntityName changes, it asks the localizer factory for a new origins loader, which
 * pushes the localized name into DisplayName. CheckCustomName uses the current loader to decide
 * whether a user-entered name is accepted, mapped back to the default, or rejected.
 */
namespace Selsatia.Sollemex.Core.Ui.Channels
{
    using System.Linq.Expressions;
    using ConfigurationServiceClient.Contracts;
    using Contracts;
    using Contracts.Channel;
    using Universal.Helper;
    using Universal.Mvvm;

    /// <summary>
    /// Provides notification and checking of default channel names, takes account of localization.
    /// </summary>
    public class LocalizedDefaultChannelNameProvider<TChannelType> :
        NotifyBindableBase,
        ILocalizedDefaultChannelNameProvider<TChannelType>
        where TChannelType : class, IChannelModel
    {
        private readonly IEntityLocalizerFactory entityLocalizerFactory;
        /// <summary>
        /// Replaced on every SetDefaultNames call; CheckCustomName needs it set, which the
        /// constructor does before returning.
        /// </summary>
        private ILocalizationOriginsLoader originsLoader;

        public LocalizedDefaultChannelNameProvider(TChannelType model, IEntityLocalizerFactory entityLocalizerFactory)
        {
            this.entityLocalizerFactory = entityLocalizerFactory;
            this.Model = model;
            this.SetDefaultNames();
            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.EntityName, _ => this.SetDefaultNames())
                .Register(this);
        }

        /// <inheritdoc />
        public TChannelType Model { get; private set; }

        /// <inheritdoc />
        public string DisplayName
        {
            get => this.Get<string>();
            private set => this.Set(value);
        }

        /// <inheritdoc />
        public string CheckCustomName(string checkName, out bool validity)
        {
            // A name matching the device-package value counts as valid but is turned into the
            // origin default name.
            if (this.originsLoader.MatchesDevicePackageValue(checkName))
            {
                validity = true;
                // if value is like default name, clear
                return this.originsLoader.OriginDefaultName;
            }

            // This is a separate check rather than the negation of the one above; a name that
            // passes neither check falls through and is rejected.
            if (originsLoader.DoesNotMatchDevicePackageName(checkName))
            {
                validity = true;
                return checkName;
            }

            validity = false;
            // On rejection the current entity name is returned, so the caller keeps the existing
            // name.
            return this.Model.EntityName;
        }

        private void SetDefaultNames()
        {
            // The callback writes each localized name into DisplayName, which raises change
            // notification.
            this.originsLoader = this.entityLocalizerFactory.CreateAndCheckOrigin(this.Model, value => { this.DisplayName = value; }, this);
        }
    }
}
