/*
 * Supplies a description that is looked up in a resource class on first read. The constructor's
 * string is the resource key, and the class is reached by reflection through its static
 * ResourceManager and Culture properties. The lookup runs only once, and its outcome is returned
 * on every later read.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace Selsatia.Sollemex.Universal.Attributes
{
    /// <summary>
    /// LocalizableDescriptionAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
    public sealed class LocalizableDescriptionAttribute : System.ComponentModel.DescriptionAttribute, IDescriptionAttribute
    {
        #region Fields

        private readonly Type resourcesType;

        /// <summary>
        /// internal property: values is it been localized or not
        /// </summary>
        private bool isLocalized;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="description">Description string</param>
        /// <param name="resourcesType">Resources Type</param>
        public LocalizableDescriptionAttribute(string description, Type resourcesType)
            : base(description)
        {
            this.resourcesType = resourcesType;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Description Methode
        /// </summary>
        public override string Description
        {
            get
            {
                if (isLocalized)
                {
                    return DescriptionValue;
                }
                // A property value of another type becomes null through the as cast. A null
                // culture makes GetString use the current UI culture.
                var resourceManager = resourcesType.InvokeMember("ResourceManager", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public, null, null, new object[] { }) as ResourceManager;
                var culture = resourcesType.InvokeMember("Culture", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public, null, null, new object[] { }) as CultureInfo;

                // Set before the null check, so without a resource manager the lookup is never
                // retried.
                isLocalized = true;
                if (resourceManager == null)
                {
                    return DescriptionValue;
                }

                var desc = resourceManager.GetString(DescriptionValue, culture);
                if (!string.IsNullOrEmpty(desc))
                {
                    // Replaces the key with its translation, e.g. key StatusText found as Status
                    // makes later reads return Status. A key with no entry stays unchanged.
                    DescriptionValue = desc;
                }
                return DescriptionValue;
            }
        }

        #endregion Properties
    }
}
