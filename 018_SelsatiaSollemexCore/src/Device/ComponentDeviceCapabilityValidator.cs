/*
 * Decides whether a package's versions meet one device capability: a selector takes a Version from
 * the package versions model, and it is then checked either by a caller-supplied predicate or
 * against a fixed version by major number. Each constructor fills only one of predicate and
 * version, and that choice picks the check. A capability built with mandatory false passes on
 * every path, whatever the check gives.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Device.Capability;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Device
{
    public class ComponentDeviceCapabilityValidator : IDeviceCapabilityValidator
    {
        private readonly Func<IPackageVersionsModel, Version> versionValue;
        private readonly Predicate<Version> onValidate;
        private readonly Version version;
        private readonly bool mandatory;

        public ComponentDeviceCapabilityValidator(
            Func<IPackageVersionsModel, Version > versionValue,
            Predicate<Version> onValidate,
            bool mandatory = true)
        {
            this.versionValue = versionValue;
            this.onValidate = onValidate;
            this.mandatory = mandatory;
        }

        public ComponentDeviceCapabilityValidator(
            Func<IPackageVersionsModel, Version> versionValue,
            Version version,
            bool mandatory = true)
        {
            this.versionValue = versionValue;
            this.version = version;
            this.mandatory = mandatory;
        }

        public bool Validate(IPackageVersionsModel versions)
        {
            if (versions != null)
            {
                var deviceVersion = versionValue(versions);
                if (deviceVersion != null)
                {
                    // A non-null predicate means the predicate constructor was used, so the fixed
                    // version is not consulted.
                    if (onValidate != null)
                    {
                        return onValidate(deviceVersion) || !mandatory;
                    }

                    // Only major numbers are compared: with a required 2.0, a device at 2.7 passes
                    // and 3.0 fails.
                    return deviceVersion.Major == version.Major || !mandatory;
                }
            }

            // A null versions model, or a selector that yields null, fails a mandatory check and
            // passes an optional one.
            return !mandatory;
        }
    }
}
