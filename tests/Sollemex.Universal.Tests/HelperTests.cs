using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Json;
using Selsatia.Sollemex.Universal.Promisses;
using Selsatia.Sollemex.Universal.Version;
using Xunit;

namespace Selsatia.Sollemex.Universal.Tests
{
    public class HelperTests
    {
        [Fact]
        public void EncryptedTextDecryptsOnlyWithTheSameKey()
        {
            var encrypted = new CryptographyHelper("key").EncryptString("geheim ü");

            Assert.NotEqual("geheim ü", encrypted);
            Assert.Equal("geheim ü", new CryptographyHelper("key").DecryptString(encrypted));
            Assert.ThrowsAny<Exception>(() => new CryptographyHelper("other").DecryptString(encrypted));
        }

        [Fact]
        public void HashedPasswordMatchesOnlyItsPassword()
        {
            var helper = new CryptographyHelper();
            var hash = helper.HashPassword("secret");

            Assert.True(helper.ComparePassword(hash, "secret"));
            Assert.False(helper.ComparePassword(hash, "Secret"));
        }

        [Fact]
        public void BasicHeaderIsReencodedAsUtf8AndOtherSchemesPass()
        {
            var basic = "Basic " + Convert.ToBase64String(Encoding.Default.GetBytes("jörg:pässwort"));
            var wrapper = new BasicAuthenticationClientWrapper(new FixedModule(new Authorization(basic, true)));

            var result = wrapper.Authenticate("challenge", null, null);

            Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("jörg:pässwort")), result.Message);
            var digest = new Authorization("Digest abc", true);
            Assert.Same(digest, new BasicAuthenticationClientWrapper(new FixedModule(digest)).PreAuthenticate(null, null));
        }

        [Fact]
        public void VersionsCompareByTheirFirstThreeParts()
        {
            Assert.True(new Version.Version("2.4.1.1234") == new Version.Version("2.4.1"));
            Assert.True(new Version.Version("2.4.1") < new Version.Version("2.10.0"));
            Assert.True(SemVersion.Parse("1.2.0-beta.2") < SemVersion.Parse("1.2.0-beta.10"));
            Assert.True(SemVersion.Parse("1.2.0-beta") < "1.2.0");
            Assert.Throws<ArgumentException>(() => SemVersion.Parse("1.2", true));
        }

        [Fact]
        public void RestUriIsParsedIntoItsCollectionNames()
        {
            Assert.Equal(new[] { "x", "y", "z" }, RestUriParser.ParseCollectionNames("/x/$1/y/$2/z"));
            Assert.Equal(new[] { "x", "y" }, RestUriParser.ParseCollectionNames("http://host/x/$1/y/$a2"));
            Assert.Empty(RestUriParser.ParseCollectionNames("not a rest uri"));
            Assert.Equal("projects/$7/devices", new Model.RestUri("http://host/service/projects/$7/devices", UriKind.Absolute).TrimBase().ToString());
        }

        [Fact]
        public void NavigationQueryLosesOnlyTheSkippedParameter()
        {
            Assert.Equal("DeviceView?deviceid=5", UriQuery.CreateFrom("DeviceView?deviceid=5&id=5", "id"));
            Assert.Equal("BuildingZoomView?id=5", UriQuery.CreateFrom("BuildingZoomView?selectedId=5&id=5", "selectedId"));
        }

        [Fact]
        public void ValuesConvertToAndFromTheirCultureText()
        {
            var german = System.Globalization.CultureInfo.GetCultureInfo("de-DE");

            Assert.Equal(1.5, TypeConversion.Convert<double>("1,5", german));
            Assert.Equal("1,5", TypeConversion.ConvertToString(1.5, german));
            Assert.True(TypeConversion.ConvertToBoolean("True", german));
            Assert.Equal(TimeSpan.FromMinutes(90), TypeConversion.Convert<TimeSpan>("01:30:00", german));
            Assert.Equal(DayOfWeek.Monday, TypeConversion.Convert(typeof(DayOfWeek), "monday", german));
            Assert.Null(TypeConversion.Convert<int?>(" ", german));
            Assert.Throws<FormatException>(() => TypeConversion.ConvertToInt32("", german));
        }

        [Fact]
        public void AssociationEntityTypeConvertsToItsCategoryTermAndBack()
        {
            // The repository converts every parser's category, the association parsers' too.
            var converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Types.EntityType));

            Assert.Equal("association", converter.ConvertToInvariantString(Types.EntityType.Association));
            Assert.Equal(Types.EntityType.Association, converter.ConvertFrom("Association"));
        }

        [Fact]
        public void JsonIsParsedOrRejected()
        {
            Assert.True("{\"a\": [1, 2]}".TryParseJson(out JToken token));
            Assert.Equal(2, token["a"].Count());
            Assert.False("{\"a\": }".TryParseJson(out _));

            var parser = new JsonParser<Sample>();
            Assert.Equal("x", parser.Parse(parser.Serialize(new Sample { Name = "x" })).Name);
        }

        [Fact]
        public void GroupAddressTextThatDoesNotParseIsRefusedButEmptyTextIsNoAddress()
        {
            Assert.True(Parser.GroupAddressValue.TryParse("1/2/3", out var valid));
            Assert.Equal(2563, valid.Address);
            Assert.False(Parser.GroupAddressValue.TryParse("1/2/300", out _));
            Assert.False(Parser.GroupAddressValue.TryParse("abc", out _));
            Assert.True(Parser.GroupAddressValue.TryParse("", out var empty));
            Assert.Equal(Parser.GroupAddressValue.Empty, empty);
        }

        [Fact]
        public void FeatureToggleAnswersSetAndUnknownFeatures()
        {
            FeatureToggle.Instance["UseShowModal"] = true;

            Assert.True(FeatureToggle.Instance["UseShowModal"]);
            Assert.False(FeatureToggle.Instance["NoSuchFeature"]);
        }

        [Fact]
        public void MemoryArchiveIsWrittenTwiceAndItsEntriesStayReadable()
        {
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            using (var writer = new StreamWriter(archive.CreateEntry("a.txt").Open()))
                writer.Write("text");
            zip.Position = 0;
            var memoryArchive = new MemoryArchiveFile(zip);

            memoryArchive.ToByteArray();
            Assert.NotEmpty(memoryArchive.ToByteArray());
            using (var reader = new StreamReader(memoryArchive["a.txt"].Open()))
                Assert.Equal("text", reader.ReadToEnd());
        }

        [Fact]
        public void PromiseWithOnFinishedPassesALaterEventToThen()
        {
            var received = new List<int>();
            var finished = 0;
            var promise = new Promise<int>();
            promise.OnFinished(() => finished++).Then((sender, value) => received.Add(value));

            promise.OnEvent(this, 7);

            Assert.Equal(new[] { 7 }, received);
            Assert.Equal(1, finished);
        }

        public class Sample
        {
            public string Name { get; set; }
        }

        private class FixedModule : IAuthenticationModule
        {
            private readonly Authorization authorization;

            public FixedModule(Authorization authorization)
            {
                this.authorization = authorization;
            }

            public bool CanPreAuthenticate => true;

            public string AuthenticationType => "Basic";

            public Authorization Authenticate(string challenge, WebRequest request, ICredentials credentials) => authorization;

            public Authorization PreAuthenticate(WebRequest request, ICredentials credentials) => authorization;
        }
    }
}
