/*
 * A device tile's identity, memory and flash figures, and display fields, built on ModelBase from
 * an IIdObject. UsedMemory and UsedFlash ignore near-equal assignments. Name falls back to a
 * resource string for the empty-Guid device.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Sollemex.LogicModule.Editor.Contracts.Public;

namespace Sollemex.LogicModule.Editor.Models
{
    public class DeviceTileModel : ModelBase, IDeviceTileModel
    {
        private string name;
        private double usedMemory;
        private double usedFlash;

        public DeviceTileModel(IIdObject idObject)
            : base(idObject)
        {
            // Defaults until a caller overwrites them: SmartIndex "1", TileSize 1.
            SmartIndex = "1";

            TileSize = 1;
        }

        public double AvailableMemory { get; set; }

        public double UsedMemory
        {
            get
            {
                return this.usedMemory;
            }

            set
            {
                // A value within double.Epsilon of the stored one counts as unchanged and returns
                // early, e.g. assigning 512.0 over 512.0.
                if (Math.Abs(this.usedMemory - value) < double.Epsilon)
                {
                    return;
                }

                this.usedMemory = value;
            }
        }

        public string DeviceId { get; set; }

        public string Name
        {
            get
            {
                // DeviceId is compared as text with the empty Guid's string form; on a match the
                // localized default name wins, though the setter still stores the given name.
                if (this.DeviceId == Guid.Empty.ToString())
                {
                    return Properties.Resources.DeviceTile_Name_DefaultTile;
                }

                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        public string LogicalName { get; set; }

        public string SmartIndex { get; set; }

        public string LogicNodeApVersion { get; set; }

        public Guid TableOfContentsId { get; set; }

        public int TileSize { get; set; }

        public double AvailableFlash { get; set; }

        public double UsedFlash
        {
            get
            {
                return this.usedFlash;
            }

            set
            {
                // Same epsilon check as UsedMemory.
                if (Math.Abs(this.usedFlash - value) < double.Epsilon)
                {
                    return;
                }

                this.usedFlash = value;
            }
        }

        public string Type { get; set; }
    }
}
