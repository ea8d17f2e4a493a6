/*
 * Converts project models to and from the XML used in syndication items. Create builds a
 * ProjectModel carrying the item's id and hands it to the inherited Parse. InternalParse is the
 * override that fills the model's fields from an IXmlInterpreter. Serialize starts from
 * BeginSerialize and writes each field as a named node. Reading and writing must use the same node
 * names and order conventions. Version history round-trips as HistoryPoint elements: GetAttributes
 * writes their attributes and InternalParse reads them back. The action is converted to and from
 * text by one shared enum TypeConverter. Times are stored as UTC, and LastChanged is turned back
 * into local time on read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Interfaces.Project;
using Selsatia.Sollemex.Core.Project.Managment;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;

using log4net;

using IProjectModel = Selsatia.Sollemex.Core.Contracts.Projects.IProjectModel;

namespace Selsatia.Sollemex.Core.Project.Parsing
{
	using XAttributeType = Func<XElement, XAttribute>;

	public class ProjectModelParser : Contracts.EntityParserBase
	{
		private static readonly ILog Log = EnUsLogManager.GetLogger( typeof( ProjectModelParser ) );
		/// <summary>
		/// One converter serves both directions, so the action text written by Serialize is the
		/// same form GetHistoryPointAction(XElement) expects to read.
		/// </summary>
		private static readonly System.ComponentModel.TypeConverter HistoryPointConverter = TypeDescriptor.GetConverter( typeof( ProjectVersionHistoryPointActionEnum ) );
		private readonly IProjectModelVersionParser projectModelVersionParser;

		public ProjectModelParser( Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher, IProjectModelVersionParser projectModelVersionParser )
			: base( xmlInterpreterCreator, templateFetcher )
		{
			this.projectModelVersionParser = projectModelVersionParser;
		}

		public override EntityType Category
		{
			get { return EntityType.Project; }
		}

		/// <summary>
		/// A null entry yields no attributes. Otherwise each attribute is emitted only when its
		/// value is non-null, so absent fields are simply missing from the element. Attribute names
		/// must match those InternalParse reads, including the capitalized "Description".
		/// </summary>
		public IEnumerable<XAttribute> GetAttributes( IProjectVersionHistoryPoint entry )
		{
			if ( entry?.Action != null )
			{
				yield return new XAttribute( "action", GetHistoryPointAction( entry.Action ) );
			}

			if ( entry?.Version != null )
			{
				yield return new XAttribute( "version", entry.Version );
			}

			if ( entry?.OldVersion != null )
			{
				yield return new XAttribute( "oldVersion", entry.OldVersion );
			}

			if ( entry?.NewVersion != null )
			{
				yield return new XAttribute( "newVersion", entry.NewVersion );
			}

			if ( entry?.DataModelVersion != null )
			{
				yield return new XAttribute( "dataModelVersion", entry.DataModelVersion );
			}

			if ( entry?.OldDataModelVersion != null )
			{
				yield return new XAttribute( "oldDataModelVersion", entry.OldDataModelVersion );
			}

			if ( entry?.NewDataModelVersion != null )
			{
				yield return new XAttribute( "newDataModelVersion", entry.NewDataModelVersion );
			}

			if ( entry?.DateTime != null )
			{
				yield return new XAttribute( "dateTime", entry.DateTime );
			}

			if ( entry?.Description != null )
			{
				yield return new XAttribute( "Description", entry.Description );
			}
		}

		private static string GetHistoryPointAction( ProjectVersionHistoryPointActionEnum action )
		{
			// Converts with no context or culture. If the converter returns something other than a
			// string, the result is null.
			return HistoryPointConverter.ConvertTo( null, null, action, typeof( string ) ) as string;
		}

		private static ProjectVersionHistoryPointActionEnum GetHistoryPointAction( XElement element )
		{
			// A missing attribute passes null to the converter. Any result that is not the enum
			// type is logged at debug level and reported as Unknown.
			var action = HistoryPointConverter.ConvertFrom( element.Attribute( "action" )?.Value );
			if ( action is ProjectVersionHistoryPointActionEnum )
			{
				var actionEnum = (ProjectVersionHistoryPointActionEnum)action;
				return actionEnum;
			}

			Log.Debug( "History action '" + element.Attribute( "action" )?.Value + "' is unknown." );
			return ProjectVersionHistoryPointActionEnum.Unknown;
		}

		private static DateTime DateFromXml( XAttribute node )
		{
			// The success flag is ignored. A missing or unparseable value leaves the default
			// DateTime. A parsed value without zone information has Unspecified kind, which
			// ToUniversalTime treats as local time.
			DateTime.TryParse( node?.Value, out var parsedDateTime );

			return parsedDateTime.ToUniversalTime();
		}

		public override IServiceObject Create( SimpleSyndicationItem syndicationItem )
		{
			// The model's id comes from the syndication item; all other fields come from the
			// parse.
			var projectModel = new ProjectModel( syndicationItem.Id );

			Parse( projectModel, syndicationItem );

			return projectModel;
		}

		public override XNode Serialize( IServiceObject model )
		{
			// Any model that is not a ProjectModel, not only null, ends in ArgumentNullException.
			var projectModel = model as ProjectModel;
			if ( projectModel == null )
			{
				throw new ArgumentNullException( "model" );
			}

			var xmlInterpreter = BeginSerialize( model );

			xmlInterpreter.SetNode( "Password", projectModel.Password );
			xmlInterpreter.SetGenericNode( "UseProjectPasswordAsDevicePassword", projectModel.UseProjectPasswordAsDevicePassword );

			// Both times are written in UTC. InternalParse converts LastChanged back with
			// ToLocalTime.
			xmlInterpreter.SetGenericNode( "LastModified", projectModel.LastModified.ToUniversalTime() );
			xmlInterpreter.SetGenericNode( "LastChanged", projectModel.LastChanged.ToUniversalTime() );
			xmlInterpreter.SetNode( "Version", projectModel.Version.ToThreeSegmentsVersionString() );
			// CurrentProjectBackground must hold at least four entries. Indexes 0 to 3 are written
			// as Alpha, Red, Green and Blue, the same order InternalParse rebuilds.
			xmlInterpreter.SetNode( "Alpha", projectModel.CurrentProjectBackground[0] );
			xmlInterpreter.SetNode( "Red", projectModel.CurrentProjectBackground[1] );
			xmlInterpreter.SetNode( "Green", projectModel.CurrentProjectBackground[2] );
			xmlInterpreter.SetNode( "Blue", projectModel.CurrentProjectBackground[3] );
			xmlInterpreter.SetNode( "Latitude", projectModel.Latitude );
			xmlInterpreter.SetNode( "Longitude", projectModel.Longitude );

			// A zero or negative TimeZoneId is not written at all.
			if ( projectModel.TimeZoneId > 0 )
			{
				// XmlConvert formats the integer independently of the current culture.
				xmlInterpreter.SetNode( "TimeZoneId", XmlConvert.ToString( projectModel.TimeZoneId ) );
			}

			xmlInterpreter.SetGenericNode( "NtpActive", projectModel.NtpActive );
			xmlInterpreter.SetGenericNode( "NtpServerAddress", projectModel.NtpServerAddress );

			xmlInterpreter.SetNode( "DataModelVersion", projectModel.DataModelVersion.ToString() );

			xmlInterpreter.SetNodeElements( "RestDataModel", projectModel.RestDataModel.Elements() );

			// Each history entry becomes one HistoryPoint element in the Configuration namespace.
			// InternalParse looks up that same qualified name, so the namespace must not change on
			// one side only.
			xmlInterpreter.SetNodeElements(
				"ProjectVersionHistory",
				from entry in projectModel.VersionHistory.HistoryEntries
				select new XElement( XmlNamespace.Configuration + "HistoryPoint", GetAttributes( entry ) ) );

			xmlInterpreter.SetGenericNode( "UseSelsatiaPortal", projectModel.UseSelsatiaPortal );
			xmlInterpreter.SetNode( "PortalServer", projectModel.PortalServer );
			xmlInterpreter.SetNode( "PortalPassword", projectModel.PortalPassword );
			xmlInterpreter.SetGenericNode( "UpdateInterval", projectModel.UpdateInterval );

			xmlInterpreter.SetGenericNode( "UseOpenVPN", projectModel.UseOpenVPN );
			xmlInterpreter.SetNode( "PortalHostName", projectModel.PortalHostName );
			xmlInterpreter.SetNode( "VpnServerName", projectModel.VpnServerName );
			xmlInterpreter.SetGenericNode( "VpnInstallerPort", projectModel.VpnInstallerPort );
			xmlInterpreter.SetGenericNode( "VpnUserPort", projectModel.VpnUserPort );
			xmlInterpreter.SetGenericNode( "IsRemoteAccessActive", projectModel.IsRemoteAccessActive );
			xmlInterpreter.SetGenericNode( "TrustedIntercom", projectModel.TrustedIntercom );

			xmlInterpreter.SetGenericNode( "SyriTro", projectModel.SyriTro );
			xmlInterpreter.SetGenericNode( "SyriTroAssistantFinished", projectModel.SyriTroAssistantFinished );
			xmlInterpreter.SetGenericNode( "RecommendedUpdatesAlways", projectModel.RecommendedUpdatesAlways );

			return xmlInterpreter.XmlFile;
		}

		protected override void InternalParse( IXmlInterpreter xmlInterpreter, IServiceObject serviceObject )
		{
			var myProject = serviceObject as ProjectModel;
			if ( myProject == null )
			{
				throw new InvalidOperationException( "The project model is null. Can't run the internal parse" );
			}

			// Nodes are read back under the same names Serialize writes.
			myProject.Password = xmlInterpreter.GetNodeValue( "Password" );
			myProject.UseProjectPasswordAsDevicePassword = xmlInterpreter.GetCustomTypeValue<bool>( "UseProjectPasswordAsDevicePassword" );
			myProject.LastChanged = xmlInterpreter.GetCustomTypeValue<DateTime>( "LastChanged" ).ToLocalTime();

			// Version and DataModelVersion are taken from a separate parser run over the whole
			// XML, not from the interpreter's node values.
			var projectVersion = projectModelVersionParser.Parse( xmlInterpreter.XmlFile );
			myProject.DataModelVersion = projectVersion.DataModelVersion;
			myProject.Version = projectVersion.Version;

			myProject.Latitude = xmlInterpreter.GetNodeValue( "Latitude" );
			myProject.Longitude = xmlInterpreter.GetNodeValue( "Longitude" );
			myProject.TimeZoneId = xmlInterpreter.GetCustomTypeValue<int>( "TimeZoneId" );
			myProject.NtpActive = xmlInterpreter.GetCustomTypeValue<bool>( "NtpActive" );
			myProject.NtpServerAddress = xmlInterpreter.GetCustomTypeValue<string>( "NtpServerAddress" );

			myProject.IsRemoteAccessActive = xmlInterpreter.GetCustomTypeValue<bool>( "IsRemoteAccessActive" );

			// The array order Alpha, Red, Green, Blue matches the indexes Serialize reads from.
			myProject.CurrentProjectBackground = new string[]
			{
				xmlInterpreter.GetNodeValue( "Alpha" ),
				xmlInterpreter.GetNodeValue( "Red" ),
				xmlInterpreter.GetNodeValue( "Green" ),
				xmlInterpreter.GetNodeValue( "Blue" ),
			};

			myProject.RestDataModel = xmlInterpreter.GetNode( "RestDataModel" );

			// The history is cleared first so that parsing into a model that already holds entries
			// does not duplicate them. If there is no ProjectVersionHistory node, the history
			// stays empty.
			myProject.VersionHistory.HistoryEntries.Clear();
			var entryNodes = xmlInterpreter.GetNode( "ProjectVersionHistory" )?.Elements( XmlNamespace.Configuration + "HistoryPoint" );
			if ( entryNodes != null )
				foreach ( var entryNode in entryNodes )
				{
					// Missing attributes are passed as null. The dateTime attribute goes through
					// DateFromXml, so an absent or unreadable date becomes the default value
					// converted to UTC.
					myProject.VersionHistory.AddHistoryEntry(
						GetHistoryPointAction( entryNode ),
						entryNode.Attribute( "version" )?.Value,
						entryNode.Attribute( "oldVersion" )?.Value,
						entryNode.Attribute( "newVersion" )?.Value,
						entryNode.Attribute( "dataModelVersion" )?.Value,
						entryNode.Attribute( "oldDataModelVersion" )?.Value,
						entryNode.Attribute( "newDataModelVersion" )?.Value,
						DateFromXml( entryNode.Attribute( "dateTime" ) ),
						entryNode.Attribute( "Description" )?.Value );
				}

			myProject.PortalPassword = xmlInterpreter.GetNodeValue( "PortalPassword" );
			myProject.PortalServer = xmlInterpreter.GetNodeValue( "PortalServer" );
			myProject.UpdateInterval = xmlInterpreter.GetCustomTypeValue<int>( "UpdateInterval" );
			myProject.UseSelsatiaPortal = xmlInterpreter.GetCustomTypeValue<bool>( "UseSelsatiaPortal" );

			myProject.UseOpenVPN = xmlInterpreter.GetCustomTypeValue<bool>( "UseOpenVPN" );
			myProject.PortalHostName = xmlInterpreter.GetNodeValue( "PortalHostName" );
			myProject.VpnInstallerPort = xmlInterpreter.GetCustomTypeValue<string>( "VpnInstallerPort" );
			myProject.VpnServerName = xmlInterpreter.GetNodeValue( "VpnServerName" );
			myProject.VpnUserPort = xmlInterpreter.GetCustomTypeValue<string>( "VpnUserPort" );
			myProject.TrustedIntercom = xmlInterpreter.GetCustomTypeValue<bool>( "TrustedIntercom" );

			myProject.SyriTro = xmlInterpreter.GetCustomTypeValue<bool>("SyriTro");
			myProject.SyriTroAssistantFinished = xmlInterpreter.GetCustomTypeValue<bool>( "SyriTroAssistantFinished" );
			myProject.RecommendedUpdatesAlways = xmlInterpreter.GetCustomTypeValue<bool>("RecommendedUpdatesAlways");
		}
	}
}
