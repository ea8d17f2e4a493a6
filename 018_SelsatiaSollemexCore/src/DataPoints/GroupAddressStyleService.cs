/*
 * Tracks the group address style set in the current project's KNX system settings and formats
 * 16-bit group addresses in that style. The constructor starts observing the settings once. It
 * observes them again on each opened project and disposes the observer on each closed project. The
 * observer copies the settings' GroupAddressStyle into the bindable GroupAddressStyle property,
 * which GetStyledGroupAddress reads on every call.
 */
namespace Selsatia.Sollemex.Core.DataPoints
{
    using System;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Mvvm;

    using Prism.Events;

    public class GroupAddressStyleService : NotifyBindableBase, IGroupAddressStyleService
    {
        /// <summary>
        /// In both split styles the main group is the top five bits (0 to 31). Two-level keeps the
        /// low eleven bits (0 to 2047) as the sub group. Three-level splits them into a three-bit
        /// middle group (0 to 7) and an eight-bit sub group (0 to 255).
        /// </summary>
        private const ushort TwoLevelMainRangeShift = 11;
        private const ushort TwoLevelSubRangeMask = 2047;
        private const ushort ThreeLevelMainRangeShift = 11;
        private const ushort ThreeLevelMiddleRangeShift = 8;
        private const ushort ThreeLevelMiddleRangeMask = 7;
        private const ushort ThreeLevelSubRangeMask = 255;

        private readonly ICurrentProjectProvider projectProvider;

        private PropertyObserver<IKnxSystemSettingsModel> projectPartObserver;

        public GroupAddressStyleService(ICurrentProjectProvider projectProvider, IEventAggregator eventAggregator)
        {
            this.projectProvider = projectProvider;

            this.ObserveKnxProjectPartGroupAddressStyle();

            eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(this.ObserveKnxProjectPartGroupAddressStyle);
            eventAggregator.GetEvent<ClosedProjectEvent>().Subscribe(this.ReleaseProjectPart);
        }

        public GroupAddressStyleEnum GroupAddressStyle
        {
            get => this.Get<GroupAddressStyleEnum>();

            private set => this.Set(value);
        }

        public string GetStyledGroupAddress(ushort groupAddress)
        {
            // Zero yields an empty string whatever the style.
            if (groupAddress == 0)
            {
                return string.Empty;
            }

            switch (this.GroupAddressStyle)
            {
                case GroupAddressStyleEnum.Combined:
                    return groupAddress.ToString(System.Globalization.CultureInfo.InvariantCulture);
                case GroupAddressStyleEnum.TwoLevel:
                    return this.ConvertToTwoLevel(groupAddress);
                case GroupAddressStyleEnum.ThreeLevel:
                    return this.ConvertToThreeLevel(groupAddress);
                // Any other enum value returns this message text rather than throwing.
                default:
                    return "No valid group address style.";
            }
        }

        /// <summary>
        /// Example: 2565 gives sub 2565 &amp; 255 = 5, middle (2565 &gt;&gt; 8) &amp; 7 = 10 &amp;
        /// 7 = 2, and main 2565 &gt;&gt; 11 = 1, so "1/2/5".
        /// </summary>
        private string ConvertToThreeLevel(ushort groupAddress)
        {
            var subgroup = groupAddress & ThreeLevelSubRangeMask;
            var middleGroup = (groupAddress >> ThreeLevelMiddleRangeShift) & ThreeLevelMiddleRangeMask;
            var maingroup = groupAddress >> ThreeLevelMainRangeShift;

            return $"{maingroup}/{middleGroup}/{subgroup}";
        }

        /// <summary>
        /// Example: 2565 gives sub 2565 &amp; 2047 = 517 and main 2565 &gt;&gt; 11 = 1, so "1/517".
        /// </summary>
        private string ConvertToTwoLevel(ushort groupAddress)
        {
            var subGroup = groupAddress & TwoLevelSubRangeMask;
            var mainGroup = groupAddress >> TwoLevelMainRangeShift;

            return $"{mainGroup}/{subGroup}";
        }

        /// <summary>
        /// The optional argument lets the constructor and the OpenedProjectEvent subscription share
        /// this method; the argument is never read. Each call replaces the stored observer with one
        /// on the settings the provider returns at that moment.
        /// </summary>
        private void ObserveKnxProjectPartGroupAddressStyle(OpenProjectEventArgs eventArgs = null)
        {
            var knxSystemSettings = this.projectProvider.GetSystemSettings<IKnxSystemSettingsModel>();

            this.projectPartObserver =
                PropertyObserverFactory.CreateStatic(
                    knxSystemSettings,
                    () => knxSystemSettings.GroupAddressStyle,
                    project => this.GroupAddressStyle = project.GroupAddressStyle,
                    true);
        }

        private void ReleaseProjectPart(SelsatiaEventArgs eventArgs)
        {
            this.projectPartObserver.Dispose();
        }
    }
}
