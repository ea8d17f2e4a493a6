/*
 * Prism pub/sub event whose payload carries one integer size, set only through the constructor.
 */
namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    using System;
    using Prism.Events;

    public class TypedElementResizeEvent : PubSubEvent<TypedElementResizeEventArg>
    {
    }

    public class TypedElementResizeEventArg : EventArgs
    {
        public TypedElementResizeEventArg(int size)
        {
            this.Size = size;
        }

        public int Size { get; private set; }
    }
}
