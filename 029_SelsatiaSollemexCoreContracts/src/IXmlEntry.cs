/*
 * Import entry backed by an XElement, carrying a key and an entity category. It reads and writes
 * nodes by name, queries parameters and data-point parameters, and returns URI, href and child
 * collection URI strings. CloneContentFrom copies content from another entry.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts
{
	public interface IXmlEntry : Import.IEntry
	{
		IKey Key { get; }
		XElement Content { get; }
		EntityType Category { get; }

		/// <summary>
		/// Values are typed by TValue when they are set here and read back through GetElementValue.
		/// </summary>
		void SetElementValue<TValue>(string nodeName, TValue value);
		void SetElementValues(string nodeName, XElement[] elements);
		/// <summary>
		/// value defaults to null, so a child node can be added without passing content.
		/// </summary>
		void AddNode(string parentNodeName, string childNodeName, string value = null);
		void ReplaceNode(string nodeName, XElement element);
		TValue GetElementValue<TValue>(string nodeName);
		IEnumerable<XElement> GetParameters(string typeName = null);
		IEnumerable<XElement> GetDataPointParameters();
		XElement GetNode(string nodeName);
		IEnumerable<XElement> GetNodes(string nodeName);
		string GetChildCollectionUri(QualifiedName childCollection);
		string GetHref();
		void CloneContentFrom(IXmlEntry conflictingChannel);
		string GetUriString();
	}
}
