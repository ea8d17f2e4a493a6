using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Contracts.ValueEditors;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;
using Xunit;

namespace Selsatia.Sollemex.Core.Contracts.Tests
{
	public class ParserValidationAndEditorTests
	{
		private static readonly XNamespace Ns = XmlNamespace.Configuration;

		/// <summary>
		/// A zone entry is recognised by its Type and Subtype, parsed into a visible ZoneModel with
		/// the shared entity nodes, and serialized back into the entity template.
		/// </summary>
		[Fact]
		public void ZoneParserReadsAndWritesZoneEntries()
		{
			var parser = new ZoneModelParser(x => new XmlInterpreter(x), new Templates());
			var xml = Entry("Zone", "Collection");

			Assert.True(parser.CanExecute(xml));
			Assert.False(parser.CanExecute(Entry("Zone", "Floor")));
			Assert.False(parser.CanExecute(new XElement(Ns + "TypedElement")));

			var zone = (ZoneModel)parser.Create(new SimpleSyndicationItem { Id = new IdObject("http://localhost/zones", "z1"), Content = xml, Etag = "e1" });
			Assert.Equal("Alarm zone", zone.EntityName);
			Assert.Equal("zone1", zone.LogicalName);
			Assert.Equal(TypedElementSubTypeEnum.Collection, zone.SubType);
			Assert.Equal("7", zone.SmartIndex);
			Assert.True(zone.IsVisible);
			Assert.Equal("e1", zone.Etag);

			var written = new XmlInterpreter((XElement)parser.Serialize(zone));
			Assert.Equal("Alarm zone", written.GetNodeValue("EntityName"));
			Assert.Equal("zone1", written.GetNodeValue("LogicalName"));
			Assert.Equal(TypedElementSubTypeEnum.Collection, written.GetCustomTypeValue<TypedElementSubTypeEnum>("Subtype"));
			Assert.Throws<ArgumentNullException>(() => parser.Serialize(null));
		}

		[Fact]
		public void WeekdaysRoundTripAndMissingElementMeansEveryDay()
		{
			var days = new[] { true, false, false, false, true, false, true };
			Assert.Equal("M---F-S", ParserHelper.WeekdaysToXml(days));
			Assert.Equal(days, ParserHelper.WeekdaysFromXml(new XElement("Weekdays", "M---F-S")));
			Assert.All(ParserHelper.WeekdaysFromXml(null), Assert.True);
		}

		[Fact]
		public void LocationSubTypesArePlacedByTheirParent()
		{
			Assert.True(LocationSubTypeChecker.IsValid(TypedElementSubTypeEnum.Project, TypedElementSubTypeEnum.Floor));
			Assert.False(LocationSubTypeChecker.IsValid(TypedElementSubTypeEnum.Building, TypedElementSubTypeEnum.Floor));
			Assert.True(LocationSubTypeChecker.IsValid(TypedElementSubTypeEnum.Floor, TypedElementSubTypeEnum.Floor));
			Assert.False(LocationSubTypeChecker.IsValid(TypedElementSubTypeEnum.Building, TypedElementSubTypeEnum.Area));
			Assert.True(LocationSubTypeChecker.IsValid(TypedElementSubTypeEnum.Area, TypedElementSubTypeEnum.Building));
			Assert.False(LocationSubTypeChecker.IsValid(TypedElementSubTypeEnum.Room, TypedElementSubTypeEnum.Room));
			Assert.True(LocationSubTypeChecker.IsValid(TypedElementSubTypeEnum.Floor, TypedElementSubTypeEnum.Room));
		}

		/// <summary>
		/// The shipped validator context configuration parses, and a validator it does not list runs
		/// for every project type. (Running a validator itself needs WPF's dispatcher: its message
		/// collection dispatches through Application.Current.)
		/// </summary>
		[Fact]
		public void UnlistedValidatorRunsForEveryProjectType()
		{
			Assert.True(ProjectValidatorContextProvider.CanValidate(typeof(ParserValidationAndEditorTests), Projects.ProjectType.SyriTro));
			Assert.True(ProjectValidatorContextProvider.CanValidate(typeof(ParserValidationAndEditorTests), Projects.ProjectType.SelsatiaX1));
		}

		[Fact]
		public void TileSortIndexComesFromTheTileDefinition()
		{
			Assert.True(TileviewDefinition.GetSortindex(TileviewDefinitionConstants.TileTypeScenes) > 0);
			Assert.NotEqual(
				TileviewDefinition.GetSortindex(TileviewDefinitionConstants.TileTypeScenes),
				TileviewDefinition.GetSortindex(TileviewDefinitionConstants.TileTypeTimers));
			Assert.True(TileviewDefinition.GetSortindex(TileviewDefinitionConstants.TileTypeRemoteAlarm, TileviewDefinitionConstants.TileTypeAlarmSystemScope) > 0);
			Assert.Equal(0, TileviewDefinition.GetSortindex("NoSuchTile"));
			Assert.ThrowsAny<Exception>(() => TileviewDefinition.GetSortindex(TileviewDefinitionConstants.TileTypeScenes, "NoSuchParent"));
		}

		/// <summary>
		/// The editor shows the model value with its unit and writes the edited text back as the
		/// model's type; an unchanged text is not written when the command says so.
		/// </summary>
		[Fact]
		public void NumericEditorShowsValueWithUnitAndSavesEditedText()
		{
			var previous = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			try
			{
				object model = 1234;
				var saved = new List<object>();
				var editor = new NumericEditor(() => model, v => saved.Add(v));
				Assert.Equal("1234", editor.EditDisplayText);
				Assert.Equal("1234W", editor.ValueAsShortText);

				editor.SaveCommand.Execute("false");
				Assert.Empty(saved);

				editor.EditDisplayText = "42";
				Assert.Null(editor[nameof(editor.EditDisplayText)]);
				editor.SaveCommand.Execute("false");
				Assert.Equal(new object[] { 42 }, saved);

				editor.EditDisplayText = "x";
				Assert.NotNull(editor[nameof(editor.EditDisplayText)]);
				Assert.False(editor.SaveCommand.CanExecute(null));
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = previous;
			}
		}

		[Fact]
		public void TimeSpanEditorShowsAndSavesTimeSpans()
		{
			var previous = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			try
			{
				object model = new TimeSpan(1, 30, 0);
				var saved = new List<object>();
				var editor = new TimeSpanEditor(() => model, v => saved.Add(v));
				Assert.Equal("1:30:00", editor.EditDisplayText);

				editor.SaveCommand.Execute("false");
				Assert.Empty(saved);

				editor.EditDisplayText = "2:05:00";
				editor.SaveCommand.Execute(null);
				Assert.Equal(new object[] { new TimeSpan(2, 5, 0) }, saved);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = previous;
			}
		}

		private static XElement Entry(string type, string subtype)
		{
			return new XElement(Ns + "TypedElement",
				new XElement(Ns + "EntityId", "z1"),
				new XElement(Ns + "EntityName", "Alarm zone"),
				new XElement(Ns + "LogicalName", "zone1"),
				new XElement(Ns + "Type", type),
				new XElement(Ns + "Subtype", subtype),
				new XElement(Ns + "SmartIndex", "7"));
		}

		private class Templates : ITemplateFetcher
		{
			public XElement GetTemplate(EntityType entityType) => new XElement(Ns + "TypedElement",
				new XElement(Ns + "EntityId"), new XElement(Ns + "EntityName"), new XElement(Ns + "LogicalName"),
				new XElement(Ns + "Type"), new XElement(Ns + "Subtype"), new XElement(Ns + "UiType"),
				new XElement(Ns + "IconId"), new XElement(Ns + "SmartIndex"));

			public XElement GetAssociationTemplate() => null;
		}

		private class TimeSpanEditor : TimeSpanValueEditorBase
		{
			public TimeSpanEditor(Func<object> get, Action<object> set) : base(typeof(TimeSpan), get, set)
			{
			}

			protected override void ValidateEditDisplayText()
			{
			}
		}

		private class NumericEditor : NumericValueEditorBase
		{
			public NumericEditor(Func<object> get, Action<object> set) : base(typeof(int), get, set, () => "W")
			{
			}

			protected override void ValidateEditDisplayText()
			{
				Error = int.TryParse(EditDisplayText, out _) ? null : "not a number";
			}
		}
	}
}
