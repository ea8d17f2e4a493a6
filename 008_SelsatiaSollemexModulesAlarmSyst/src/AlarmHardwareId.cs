namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    using System;
    using System.Linq;

    /// <summary>
    /// Hardware Id representation
    /// </summary>
    public class AlarmHardwareId : AlarmHardwareIdBase, IAlarmHardwareId
    {
        private readonly string hardwareId;

        /// <summary>
        /// Initializes a new instance of the AlarmHardwareId class with the specified hardware id
        /// </summary>
        /// <param name="hardwareId">HardwareId of the component</param>
        public AlarmHardwareId(string hardwareId)
        {
            // Null and strings shorter than three characters are rejected, so Substring(0, 2)
            // below and Insert(2, "-") in ToString always have two characters to work on.
            if (hardwareId == null || hardwareId.Length < 3)
            {
                throw new ArgumentException($"{hardwareId} is not a valid HardwareId");
            }
            this.hardwareId = hardwareId;
            // TypeCode is taken after trimming, but the stored id is kept untrimmed, so " 12345"
            // gives TypeCode "12" while ToString gives " -12345".
            TypeCode = this.hardwareId.Trim().Substring(0, 2);
        }

        /// <summary>
        /// TypeCode of the component
        /// </summary>
        public string TypeCode { get; }

        /// <summary>
        /// RawHardwareId of the component without delimiters
        /// </summary>
        public string RawHardwareId
        {
            get
            {
                return this.hardwareId;
            }
        }

        /// <summary>
        /// Returns a new instance of the alarm hardware id class from a string value
        /// </summary>
        /// <param name="stringValue">Value of hardware id</param>
        /// <returns>new instance of the alarm hardware id class</returns>
        public static implicit operator AlarmHardwareId(string stringValue)
        {
            return new AlarmHardwareId(stringValue);
        }

        /// <summary>
        /// Returns a the hardware id as a string from the hardware id class
        /// </summary>
        /// <param name="instance">AlarmHardwareId instance</param>
        /// <returns>hardware id as a string</returns>
        public static implicit operator string(AlarmHardwareId instance)
        {
            // A null instance throws here rather than converting to null.
            return instance.ToString();
        }

        /// <summary>
        /// formatted string representation
        /// </summary>
        public override string ToString()
        {
            // Formatting puts a dash after the first two characters, e.g. "12345" becomes
            // "12-345"; the stored id itself has no dash.
            return this.hardwareId.Insert(2, "-");
        }

        /// <summary>
        /// Indicates, if the component is a alarm system unit
        /// </summary>
        /// <returns>true, if it is a alarm system unit</returns>
        public bool IsControlUnit()
        {
            // The constructor already rules out null, so the null test only guards this method on
            // its own; a control unit is any id starting with "99".
            return this.hardwareId != null && this.hardwareId.StartsWith("99");
        }
    }
}
