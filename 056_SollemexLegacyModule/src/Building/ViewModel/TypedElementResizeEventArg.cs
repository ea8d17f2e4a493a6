/*
 * Event payload holding an integer size fixed at construction; zero or negative values are stored
 * unchecked.
 */
using System;
using Sollemex.LegacyModule.Contracts.Building;

namespace Sollemex.LegacyModule.Building.ViewModel
{
    public class TypedElementResizeEventArg : EventArgs
    {
        public int Size { get; private set; }

        public TypedElementResizeEventArg(int size) 
        {
            this.Size = size;
        }
    }
}
