/*
 * Holds parsed associations and enumerates them in stored order; Parse turns each Association XML
 * element into an Association and collects them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Selsatia.Service.Configuration.DataModel
{
	public class AssociationList : IEnumerable<Association>
	{
		readonly IList<Association> associations;

		public AssociationList(IList<Association> associations)
		{
			if (associations == null)
			{
				throw new ArgumentNullException("associations");
			}

			// The caller's list is kept by reference, so later changes to it show through
			// enumeration.
			this.associations = associations;
		}

		public static AssociationList Parse(IEnumerable<XElement> associationElements)
		{
			if (associationElements == null)
			{
				throw new ArgumentNullException("associationElements");
			}

			// Copying into a List parses every element now, so a malformed one throws here.
			return new AssociationList(new List<Association>(associationElements.Select(element => Association.Parse(element))));
		}

		public IEnumerator<Association> GetEnumerator()
		{
			return this.associations.GetEnumerator();
		}
		
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
