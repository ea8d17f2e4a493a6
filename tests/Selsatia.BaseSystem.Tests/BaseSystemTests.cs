using System;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using System.Xml.Linq;
using Selsatia.BaseSystem.Atom;
using Selsatia.BaseSystem.Atom.Parser;
using Selsatia.BaseSystem.Helper;
using Selsatia.BaseSystem.Rest;
using Selsatia.BaseSystem.Threading;
using Selsatia.BaseSystem.Url;
using Xunit;

namespace Selsatia.BaseSystem.Tests
{
    public class BaseSystemTests
    {
        [Fact]
        public void RestUriParserTellsEntitiesFromCollections()
        {
            var entity = RestUriParser.GetAddressedResourceInfo("http://h/service/configuration/projects/$0A/devices/$0B.xml");
            Assert.Equal(RestUriParser.ResourceType.Entity, entity.Type);
            Assert.Equal(new[] { "0B", "xml", "0A" }, new[] { entity.UriPart, entity.Representation, entity.ParentId });
            var collection = RestUriParser.GetAddressedResourceInfo("/service/configuration/projects/$0A/devices");
            Assert.Equal(RestUriParser.ResourceType.Collection, collection.Type);
            Assert.Equal(new[] { "devices", "0A" }, new[] { collection.UriPart, collection.ParentId });
            Assert.Equal(new[] { "projects", "devices" }, RestUriParser.ParseCollectionNames("/service/configuration/projects/$0A/devices"));
            var unformatted = RestUriParser.GetAddressedResourceInfo("templates/my-device.xml");
            Assert.Equal(RestUriParser.ResourceType.Unformatted, unformatted.Type);
            Assert.Equal(new[] { "my-device", "xml" }, new[] { unformatted.UriPart, unformatted.Representation });
            Assert.Equal(new[] { "projects/$0A/devices/$0B.xml", string.Empty }, new[] { entity.RelativeUrl, RestUriParser.GetAddressedResourceInfo("http://h/templates/my-device.xml").RelativeUrl });
        }

        [Fact]
        public void RestUriTrimsTheBaseAndFindsItsProject()
        {
            var url = new RestUri("http://h:1/service/configuration/projects/$0A/devices/$0B", UriKind.Absolute);
            Assert.Equal("projects/$0A/devices/$0B", url.TrimBase());
            Assert.Equal("projects/$0A", url.ProjectUrl.ToString());
            Assert.Equal("http://h:1/service/configuration/", url.RootUrl.ToString());
            Assert.Equal("projects/$0A/devices", url.TrimmedBaseUri().ParentResourceUrl.ToString());
        }

        [Fact]
        public void AtomFeedParserReadsEveryEntry()
        {
            XNamespace atom = "http://www.w3.org/2005/Atom";
            var feed = new AtomFeed(new XElement(atom + "feed",
                new XElement(atom + "entry", new XElement(atom + "category", new XAttribute("term", "device")), new XElement(atom + "content", new XElement("Device"))),
                new XElement(atom + "entry", new XElement(atom + "content", "text only"))), new AtomFeedParser(new AtomEntryParser()));
            var entries = feed.Entries.ToList();
            Assert.Equal(2, entries.Count);
            Assert.Equal("device", entries[0].Category);
            Assert.Equal("Device", entries[0].Content.Name.LocalName);
            Assert.Equal(string.Empty, entries[1].Category);
            Assert.Null(entries[1].Content);
            Assert.Equal("text only", entries[1].ReadContentAsString());
        }

        [Fact]
        public void PasswordPolicyNeedsLengthAndTwoClasses()
        {
            var policy = new PasswordPolicy();
            Assert.True(policy.IsPasswordPolicyFullfilled(Secure("abcdeF")));
            Assert.False(policy.IsPasswordPolicyFullfilled(Secure("abcdef")));
            Assert.False(policy.IsMandatoryCondionsFullfilled(Secure("aB1#")));
            Assert.True(policy.IsMandatoryCondionsFullfilled(Secure(string.Empty)));
            Assert.Equal(EnumPassordPolicyState.PoliciesFulfillmentIsGiven, policy.GetWeight(Secure("abcD1#")));
            Assert.Equal(EnumPassordPolicyState.PoliciesFulfillmentInMiddle, policy.GetWeight(Secure("abcdeF")));
            Assert.Equal(EnumPassordPolicyState.PoliciesFulfillmentUnacceptable, policy.GetWeight(Secure("abcdef")));
        }

        [Fact]
        public void LockPoolLetsReadersShareAndWritersWait()
        {
            var pool = new GlobalLockPool();
            var first = pool.LockReader("k");
            var second = pool.LockReader("k");
            var writer = Task.Run(() => pool.LockWriter("k").Dispose());
            Assert.False(writer.Wait(200));
            first.Dispose();
            second.Dispose();
            Assert.True(writer.Wait(5000));
            Assert.Empty(pool);
            Assert.Throws<ObjectDisposedException>(() => first.Dispose());
        }

        private static SecureString Secure(string text)
        {
            var secure = new SecureString();
            text.ToList().ForEach(secure.AppendChar);
            return secure;
        }
    }
}
