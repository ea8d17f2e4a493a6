/*
 * Placeholder positionable item whose only state is a string index.
 */
using Selsatia.Sollemex.Universal.Interfaces;

using Prism.Mvvm;

namespace Selsatia.Sollemex.Universal.Collections
{
	public class
	GhostItem :
		BindableBase, IPositionable
	{
		public ISmartIndex
		SmartIndex
		{
			get
			{
				// Created lazily; its getter and setter closures read and write the index field,
				// which starts at "1".
				if ( smartIndex == null ) smartIndex = new SmartIndex( () => index, value => index = value );
				return smartIndex;
			}
		}

		private string index = "1";
		private ISmartIndex smartIndex;
	}
}
