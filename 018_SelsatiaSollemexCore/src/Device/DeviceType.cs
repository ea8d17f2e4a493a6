/*
 * Splits a device type string into an eight-character main type and the two characters that follow
 * as the revision, keeping the whole input in FullType.
 */
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Device
{
    /// <summary>
    ///     Describes the used device main type and revision.
    /// </summary>
    public class DeviceType : IDeviceType
    {
        private const int MainTypeLength = 8;
        private const int ReviesionLength = 2;

        public DeviceType(string type)
        {
            FullType = type;
            // Example: "ABCDEFGH01X" gives MainType "ABCDEFGH" and Revision "01"; characters after
            // the tenth are dropped. "ABC" gives MainType "ABC" and an empty Revision. A null type
            // throws on Length.
            var typeLength = type.Length >= MainTypeLength ? MainTypeLength : type.Length;
            var maintypeLengthRest = type.Length - typeLength;
            var revisionIndex = maintypeLengthRest > 0 ? MainTypeLength : type.Length;
            var revisionLengthRest = type.Length - revisionIndex;
            var revisionLength = revisionLengthRest > ReviesionLength ? ReviesionLength : revisionLengthRest;

            MainType = type.Substring(0, typeLength);
            Revision = type.Substring(revisionIndex, revisionLength);
            // Valid only when exactly eight main-type and two revision characters were available
            // and neither part is entirely whitespace.
            IsValid = !string.IsNullOrWhiteSpace(MainType) &&
                      MainType.Length == MainTypeLength &&
                      !string.IsNullOrWhiteSpace(Revision) &&
                      Revision.Length == ReviesionLength;
        }

        public string FullType { get; }
        public string MainType { get; }
        public string Revision { get; }
        public bool IsValid { get; }
    }
}
