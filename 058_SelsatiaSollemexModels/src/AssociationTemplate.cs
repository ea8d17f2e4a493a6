/*
 * Holds an association between two entity URIs, tests whether a given URI is one of its ends, and
 * writes itself out as a configuration Association element with two End children.
 */
using System;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Infrastructure;

namespace Selsatia.Sollemex.Models
{
	public class AssociationTemplate : IAssociationTemplate
	{
		private readonly string auid;

		private Uri entityUrlOne;

		private Uri entityUrlTwo;
		public Uri EntityUrlOne
		{
			get
			{
				return entityUrlOne;
			}
		}

		public Uri EntityUrlTwo
		{
			get
			{
				return entityUrlTwo;
			}
		}

		public Uri AssociationUriPart
		{
			get;
			private set;
		}

		/// <summary>
		/// The second URI argument goes to EntityUrlTwo and the third to EntityUrlOne, so callers
		/// must pass them in this order.
		/// </summary>
		public AssociationTemplate(Uri associationUriPart, Uri entityUrlTwo, Uri entityUrlOne, string auid)
		{
			AssociationUriPart = associationUriPart;
			this.entityUrlTwo = entityUrlTwo;
			this.entityUrlOne = entityUrlOne;
			this.auid = auid;
		}

		public bool IsAssociatedWith(Uri templateUri)
		{
			// Uri's == operator compares values, so an equal URI built separately still matches
			// either end.
			return EntityUrlOne == templateUri || EntityUrlTwo == templateUri;
		}

		public XNode Serialize()
		{
			XElement content = new XElement(new XElement(XmlNamespace.Configuration + "End", new XAttribute("href", entityUrlOne)));
			XElement content2 = new XElement(new XElement(XmlNamespace.Configuration + "End", new XAttribute("href", entityUrlTwo)));
			// The output holds the removable flag and the uaid attribute taken from auid, then the
			// End for EntityUrlOne followed by the End for EntityUrlTwo.
			return new XElement(XmlNamespace.Configuration + "Association", new XAttribute("removable", "true"), new XAttribute("uaid", auid), content, content2);
		}
	}
}
