using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using Selsatia.Service.Configuration.Xml;
using Selsatia.Service.Configuration.Xml.Entity;
using Selsatia.Service.Configuration.Xml.Parser;
using Xunit;

namespace Selsatia.Service.Configuration.Tests
{
    /// <summary>
    /// One test a job of the configuration service, each over HTTP on its own project.
    /// </summary>
    public class ServiceTests : IClassFixture<ServiceFixture>
    {
        private const string Ns = "http://service.schema.selsatia.de/configuration";
        private readonly ServiceFixture service;

        public ServiceTests(ServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void NewEntityComesFromItsTemplate()
        {
            Assert.Contains("<Device", Read("new/device.xml"));
            Assert.Contains("<category term=\"usergroup\"", Read("new/usergroup"));
            Assert.Equal(HttpStatusCode.NotFound, service.Send("GET", "new/nosuchtype").StatusCode);
        }

        [Fact]
        public void EntitiesAreCreatedReadUpdatedAndDeleted()
        {
            var device = Create(CreateProject() + "/devices", Device("D1"));
            Assert.Contains("D1", Read(device));
            Assert.Equal(HttpStatusCode.OK, service.Send("PUT", device, Entry(Device("D2"))).StatusCode);
            Assert.Contains("D2", Read(device));
            Assert.Equal(HttpStatusCode.OK, service.Send("DELETE", device).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, service.Send("GET", device).StatusCode);
        }

        [Fact]
        public void AssociationsLinkTwoEntities()
        {
            var project = CreateProject();
            var device = Create(project + "/devices", Device("D1"));
            var element = Create(project + "/location", Doc("TypedElement", "T1", "<Subtype /><UiType /><SmartIndex>1</SmartIndex>"));
            var link = Send("POST", device + "/te2d", $"<Association xmlns=\"{Ns}\" removable=\"true\"><End href=\"{element}\" sortindex=\"1\" /></Association>", "application/xml;type=associations");
            Assert.Equal(HttpStatusCode.Created, link.StatusCode);
            Assert.Contains(element, Read(device + "/te2d"));
            Assert.Contains(device, Read(element + "/te2d"));
            Assert.Equal(HttpStatusCode.OK, service.Send("DELETE", Relative(link.Headers.Location)).StatusCode);
            Assert.DoesNotContain(element, Read(device + "/te2d"));
        }

        [Fact]
        public void EachAssociationKeepsTheSortIndexOfTheQueriedEnd()
        {
            var project = CreateProject();
            var device = Create(project + "/devices", Device("D1"));
            foreach (var index in new[] { "1", "2" })
            {
                var element = Create(project + "/location", Doc("TypedElement", "T" + index, "<Subtype /><UiType /><SmartIndex>1</SmartIndex>"));
                Send("POST", element + "/te2d", $"<Association xmlns=\"{Ns}\" removable=\"true\"><End href=\"{device}\" sortindex=\"{index}\" /></Association>", "application/xml;type=associations");
            }
            var ends = XElement.Parse(Read(device + "/te2d")).Descendants(ServiceFixture.Ns + "End").Where(e => ((string)e.Attribute("href")).EndsWith(device));
            Assert.Equal(new[] { "1", "2" }, ends.Select(e => (string)e.Attribute("sortindex")).OrderBy(i => i));
        }

        [Fact]
        public void FilesAreStoredListedAndRead()
        {
            var files = CreateProject() + "/files";
            var posted = new[] { "first", "second" }.Select(c => Send("POST", files, c, "application/octet-stream")).ToList();
            Assert.All(posted, p => Assert.Equal(HttpStatusCode.Created, p.StatusCode));
            var stored = posted.Select(p => Relative(p.Headers.Location)).OrderBy(u => u).ToList();
            var entries = XElement.Parse(Read(files)).Elements(ServiceFixture.Atom + "entry").ToList();
            Assert.Equal(stored, entries.Select(e => Relative(new Uri((string)e.Elements(ServiceFixture.Atom + "link").Single(l => (string)l.Attribute("rel") == "edit").Attribute("href")))).OrderBy(u => u));
            Assert.Equal(new[] { "first", "second" }, entries.Select(e => Read((string)e.Element(ServiceFixture.Atom + "content").Attribute("src"))).OrderBy(c => c));
        }

        [Fact]
        public void RootDocumentLinksTheProjects()
        {
            Assert.Contains("href=\"projects\"", Read(""));
        }

        [Fact]
        public void ChangesEventAnswersWithTheTriggeredChanges()
        {
            var project = CreateProject();
            var buffered = Create(project + "/devices", Device("D1"));
            Assert.Contains(buffered, Subscribe(project + "/devices", "starttimestamp=\"2000-01-01T00:00:00Z\"").Content.ReadAsStringAsync().Result);
            var waiting = Task.Run(() => Subscribe(project + "/devices", string.Empty).Content.ReadAsStringAsync().Result);
            Assert.False(waiting.Wait(500));
            var later = Create(project + "/devices", Device("D2"));
            Assert.Contains(later, waiting.Result);
        }

        [Fact]
        public void MoveTakesTheEntityToTheTargetCollection()
        {
            var project = CreateProject();
            var parent = Create(project + "/location", Doc("TypedElement", "Parent", "<Subtype /><UiType /><SmartIndex>1</SmartIndex>"));
            var child = Create(project + "/location", Doc("TypedElement", "Child", "<Subtype /><UiType /><SmartIndex>1</SmartIndex>"));
            var moved = Send("POST", $"operations/move?srcurl={child}&target={parent}/location&smartindex=7");
            Assert.Equal(HttpStatusCode.Created, moved.StatusCode);
            Assert.Contains("<SmartIndex>7</SmartIndex>", Read(Relative(moved.Headers.Location) + ".xml"));
            Assert.Equal(HttpStatusCode.NotFound, service.Send("GET", child).StatusCode);
        }

        [Fact]
        public void UndoRedoAndClearWorkOnTheUndoStack()
        {
            var project = CreateProject();
            var device = Create(project + "/devices", Device("D1"));
            var logEntry = Regex.Match(Read(project + "/undostack"), "logentryurl=([^<]*)").Groups[1].Value;
            Assert.Equal(HttpStatusCode.OK, Send("POST", "operations/undostack/undo?logentryurl=" + logEntry).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, service.Send("GET", device).StatusCode);
            var redo = Send("POST", "operations/undostack/redo?logentryurl=" + logEntry);
            Assert.Equal(HttpStatusCode.OK, redo.StatusCode);
            var redone = XElement.Parse(redo.Content.ReadAsStringAsync().Result).Elements(ServiceFixture.Ns + "ChangeEventItem").Single(i => device.EndsWith((string)i.Element(ServiceFixture.Ns + "EntityId")));
            Assert.Matches("^[0-9]+$", (string)redone.Element(ServiceFixture.Ns + "Etag"));
            Assert.Contains("D1", Read(device));
            Assert.Equal(HttpStatusCode.OK, Send("POST", "operations/clearundostack?projectid=" + project.Substring(project.IndexOf('$') + 1)).StatusCode);
            Assert.DoesNotContain("logentryurl", Read(project + "/undostack"));
        }

        [Fact]
        public void ExportedZipImportsTheProjectAgain()
        {
            var project = CreateProject();
            var device = Create(project + "/devices", Device("D1"));
            var zip = service.Client.GetByteArrayAsync("operations/export?baseurl=" + project).Result;
            Assert.Equal(HttpStatusCode.NoContent, service.Send("DELETE", "test").StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, service.Send("GET", device).StatusCode);
            var content = new ByteArrayContent(zip);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            Assert.Equal(HttpStatusCode.Created, service.Client.PostAsync("operations/import", content).Result.StatusCode);
            Assert.Contains("D1", Read(device));
        }

        [Fact]
        public void BatchAppliesItsEntries()
        {
            var device = CreateProject() + "/devices/$0b0b0b0b-0000-0000-0000-000000000001";
            var feed = $"<feed xmlns=\"http://www.w3.org/2005/Atom\" xmlns:c=\"{Ns}\"><title>b</title><c:batchhistory key=\"Batch\" /><entry><title>e</title><category term=\"device\" /><content type=\"text/xml\">{Device("B1")}</content><c:batch url=\"{device}\" operation=\"insert\" undo=\"true\" /></entry></feed>";
            Assert.Equal(HttpStatusCode.OK, Send("POST", "operations/batch", feed).StatusCode);
            Assert.Contains("B1", Read(device));
        }

        [Fact]
        public void BatchWithoutEntriesOrHistoryWorksWithTheUndoStack()
        {
            var project = CreateProject();
            Assert.Equal(HttpStatusCode.OK, Send("POST", "operations/batch", "<feed xmlns=\"http://www.w3.org/2005/Atom\"><title>b</title></feed>").StatusCode);
            var device = project + "/devices/$0b0b0b0b-0000-0000-0000-000000000002";
            var feed = $"<feed xmlns=\"http://www.w3.org/2005/Atom\" xmlns:c=\"{Ns}\"><title>b</title><entry><title>e</title><category term=\"device\" /><content type=\"text/xml\">{Device("B2")}</content><c:batch url=\"{device}\" operation=\"insert\" undo=\"true\" /></entry></feed>";
            Assert.Equal(HttpStatusCode.OK, Send("POST", "operations/batch", feed).StatusCode);
            var logEntry = Regex.Match(Read(project + "/undostack"), "logentryurl=([^<]*)").Groups[1].Value;
            Assert.Equal(HttpStatusCode.OK, Send("POST", "operations/undostack/undo?logentryurl=" + logEntry).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, service.Send("GET", device).StatusCode);
        }

        [Fact]
        public void CollectionInfoCountsTheEntities()
        {
            var project = CreateProject();
            Create(project + "/devices", Device("D1"));
            Create(project + "/devices", Device("D2"));
            Assert.Contains("<entitycount>2</entitycount>", Read("collectioninfo?url=" + project + "/devices"));
        }

        [Fact]
        public void TestRoutesResetTheDatabase()
        {
            var project = CreateProject();
            Assert.Equal(HttpStatusCode.NoContent, service.Send("DELETE", "test").StatusCode);
            Assert.DoesNotContain(project, Read("projects"));
            CreateProject();
            Assert.Equal(HttpStatusCode.NoContent, service.Send("DELETE", "test/database").StatusCode);
            Assert.DoesNotContain("<entry>", Read("projects"));
        }

        [Fact]
        public void ChangeLogEntryReadsItsSubType()
        {
            var project = CreateProject();
            Create(project + "/devices", Device("D1"));
            var change = XElement.Parse(Read(project + "/changes")).Descendants(ServiceFixture.Ns + "Change").First();
            var document = (IChangeLogDocument)new ChangeLogDocumentParser().Parse(change);
            Assert.Equal("Entity", document.SubType);
            document.SubType = "Keyed";
            Assert.Contains("<SubType>Keyed</SubType>", document.Serialize());
        }

        [Fact]
        public void ChangedNodesHoldOnlyTheLatestComparison()
        {
            var comparer = new XmlNodeComparer(XElement.Parse("<R><A><B>1</B></A><C><D>1</D></C></R>"));
            comparer.CompareTo(XElement.Parse("<R><A><B>2</B></A><C><D>1</D></C></R>"));
            comparer.CompareTo(XElement.Parse("<R><A><B>1</B></A><C><D>2</D></C></R>"));
            Assert.Equal($"<Item xmlns=\"{Ns}\"><Value>C</Value></Item>", comparer.ChangedNodes().ToString(SaveOptions.DisableFormatting));
        }

        [Fact]
        public void ErrorsAnswerWithTheirStatus()
        {
            var project = CreateProject();
            Assert.Equal(HttpStatusCode.NotFound, service.Send("GET", "nowhere/at/all").StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, service.Send("GET", project + "/devices/$0b0b0b0b-0000-0000-0000-00000000000f").StatusCode);
            Assert.Equal(HttpStatusCode.MethodNotAllowed, service.Send("DELETE", "collectioninfo").StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, Send("POST", project + "/devices", "no xml").StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, Send("POST", "changes/event", "no xml", "application/xml").StatusCode);
        }

        private static string Entry(string doc) => $"<entry xmlns=\"http://www.w3.org/2005/Atom\"><title>t</title><id>urn:t</id><updated>2020-01-01T00:00:00Z</updated><content type=\"application/xml\">{doc}</content></entry>";

        private static string Doc(string root, string name, string extra = "") => $"<{root} xmlns=\"{Ns}\"><EntityId /><EntityName>{name}</EntityName><Created /><LastModified /><Author />{extra}</{root}>";

        private static string Device(string name) => Doc("Device", name, "<LogicalName /><DeviceType />");

        private static string Relative(Uri url) => url.ToString().Substring(url.ToString().IndexOf("projects/"));

        private HttpResponseMessage Send(string method, string url, string body = null, string contentType = "application/atom+xml") => service.Send(method, url, body, contentType);

        private string Read(string url)
        {
            var response = service.Send("GET", url);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        private string Create(string collection, string doc)
        {
            var response = Send("POST", collection, Entry(doc));
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            return Relative(response.Headers.Location);
        }

        private string CreateProject() => Create("projects", Doc("Project", "P", XElement.Load("RestDataModel.xml").ToString()));

        private HttpResponseMessage Subscribe(string url, string startTimestamp) =>
            Send("POST", "changes/event", $"<Subscribe xmlns=\"{Ns}\" {startTimestamp}><EventTrigger uri=\"{url}\" recursive=\"true\" /></Subscribe>", "application/xml");
    }
}
