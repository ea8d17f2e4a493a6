namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface
{
    /// <summary>
    /// Interface for an SDA authorization key
    /// </summary>
    public interface IAKey
    {
        string Name { get; }
        string Key { get; }
        /// <summary>
        /// This overload compares against another key and does not override object.Equals.
        /// </summary>
        bool Equals(IAKey value);
    }
}
