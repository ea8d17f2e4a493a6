/*
 * Defines a serializable InvalidOperationException for a missing port that can carry the port's
 * name alongside the message.
 */
namespace Sollemex.LogicModule.Editor.Exceptions
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class PortNotFoundException : InvalidOperationException
    {
        public PortNotFoundException()
        {
        }

        public PortNotFoundException(string message)
            : base(message)
        {
        }

        public PortNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public PortNotFoundException(string message, string portName)
            : base(message)
        {
            this.PortName = portName;
        }

        protected PortNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Set only by the constructor that takes a port name. GetObjectData adds nothing beyond
        /// the base data, so the name is null after deserialization.
        /// </summary>
        public string PortName { get; private set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
