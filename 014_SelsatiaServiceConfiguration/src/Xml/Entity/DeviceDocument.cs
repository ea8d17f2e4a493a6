using System;
using System.Xml;
using System.Xml.Linq;

namespace Selsatia.Service.Configuration.Xml.Entity
{
    /// <summary>
    /// Class DeviceDocument.
    /// </summary>
    public class DeviceDocument : SelsatiaXmlDocument, IDeviceDocument
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceDocument"/> class.
        /// </summary>
        /// <param name="root">root description</param>
        public DeviceDocument(XElement root) : base(root)
        {
        }

        /// <summary>
        /// Gets or sets the The name of LogicalDevice
        /// </summary>
        /// <value>The value of The name of LogicalDevice</value>
        public string LogicalDeviceName
        {
            get
            {
                // A missing LogicalName element throws a NullReferenceException, because the base
                // constructor checks only the common elements.
                var elem = Root.Element(TargetNamespace + "LogicalName");
                return elem.Value;
            }

            set
            {
                // Null is rejected; an empty string is written as an empty element.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                var elem = Root.Element(TargetNamespace + "LogicalName");
                elem.Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the The Type of Device
        /// </summary>
        /// <value>The value of The Type of Device</value>
        public string DeviceType
        {
            get
            {
                // A missing DeviceType element throws a NullReferenceException when read.
                var elem = Root.Element(TargetNamespace + "DeviceType");
                return elem.Value;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                var elem = Root.Element(TargetNamespace + "DeviceType");
                elem.Value = value;
            }
        }
    }
}
